/*
 * Video sources; the Android renderer plays only the URI kind, when non-blank.
 */
namespace Evvanix.Mobile.FormsVideoLibrary
{
    public abstract class VideoSource
    {
    }

    public class UriVideoSource : VideoSource
    {
        public string Uri { get; set; }
    }
}
