/*
 * Playback states; the renderer reports NotReady until its view is prepared.
 */
namespace Evvanix.Mobile.FormsVideoLibrary
{
    public enum VideoStatus
    {
        NotReady,
        Playing,
        Paused
    }
}
