/*
 * One video's summary: id, title, reader, image URLs, view count and length.
 */
namespace Evvanix.Mobile.Model
{
    public class VideoModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string ReaderName { get; set; }
        public string ReaderPicUrl { get; set; }
        public string ThumbnailUrl { get; set; }
        public long NumberOfViews { get; set; }
        /// <summary>
        /// Length in seconds.
        /// </summary>
        public double Duration { get; set; }
    }
}
