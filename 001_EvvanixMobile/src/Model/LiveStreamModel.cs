/*
 * A live stream's description, thumbnail and three stream URLs, held as plain strings.
 */
namespace Evvanix.Mobile.Model
{
    public class LiveStreamModel
    {
        public string Description { get; set; }
        public string ThumbnailUrl { get; set; }
        public string Url1 { get; set; }
        public string Url2 { get; set; }
        public string Url3 { get; set; }
    }
}
