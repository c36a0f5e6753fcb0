using System;

namespace Evvanix.Mobile.FormsVideoLibrary
{
    /// <summary>
    /// What the platform's player tells the VideoPlayer back; these are read-only to its users.
    /// </summary>
    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }
        TimeSpan Duration { get; set; }
        TimeSpan Position { get; set; }
    }
}
