namespace Evvanix.Mobile.Model
{
    /// <summary>
    /// A video with its description and up to three stream servers; an empty URL means no server.
    /// </summary>
    public class VideoDetail
    {
        public VideoModel VideoInfo { get; set; }
        public string VideoDescription { get; set; }
        public string VideoUrl1 { get; set; }
        public string VideoUrl2 { get; set; }
        public string VideoUrl3 { get; set; }
    }
}
