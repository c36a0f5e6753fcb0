/*
 * A bindable video view that leaves the playing to a platform renderer and mirrors that renderer's
 * state. Its constructor starts a 100 ms timer that raises UpdateStatus. The renderer answers each
 * tick by writing Status, Duration and Position through the explicit IVideoPlayerController
 * members, which are the only code that uses the private read-only keys. Each change to Duration
 * or Position recomputes TimeToEnd, so bindings to any of these values follow the renderer tick by
 * tick.
 */
using System;
using Xamarin.Forms;

namespace Evvanix.Mobile.FormsVideoLibrary
{
    /// <summary>
    /// A video view whose platform renderer does the playing: Play and Pause ask the renderer, and
    /// on each UpdateStatus tick the renderer sets the status, duration and position back.
    /// </summary>
    public class VideoPlayer : View, IVideoPlayerController
    {
        public event EventHandler UpdateStatus;
        public event EventHandler PlayRequested;
        public event EventHandler PauseRequested;

        public VideoPlayer()
        {
            // Returning true reschedules the timer, so a tick comes every 100 ms; until a renderer
            // subscribes, the ?. makes each tick do nothing.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                UpdateStatus?.Invoke(this, EventArgs.Empty);
                return true;
            });
        }

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer));

        public VideoSource Source
        {
            get => (VideoSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// True by default: the Android renderer starts playback as soon as it loads a new source.
        /// </summary>
        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoPlayer), true);

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public static readonly BindableProperty AreTransportControlsEnabledProperty =
            BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(VideoPlayer), true);

        public bool AreTransportControlsEnabled
        {
            get => (bool)GetValue(AreTransportControlsEnabledProperty);
            set => SetValue(AreTransportControlsEnabledProperty, value);
        }

        /// <summary>
        /// The key stays private so outside code can bind to StatusProperty but cannot set it; only
        /// the explicit interface setter below uses the key.
        /// </summary>
        static readonly BindablePropertyKey StatusPropertyKey =
            BindableProperty.CreateReadOnly(nameof(Status), typeof(VideoStatus), typeof(VideoPlayer), VideoStatus.NotReady);

        public static readonly BindableProperty StatusProperty = StatusPropertyKey.BindableProperty;

        public VideoStatus Status => (VideoStatus)GetValue(StatusProperty);

        VideoStatus IVideoPlayerController.Status
        {
            get => Status;
            set => SetValue(StatusPropertyKey, value);
        }

        /// <summary>
        /// Recomputes TimeToEnd after each change of Duration; Position below does the same, since
        /// TimeToEnd depends on both.
        /// </summary>
        static readonly BindablePropertyKey DurationPropertyKey =
            BindableProperty.CreateReadOnly(nameof(Duration), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero,
                propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer)bindable).SetTimeToEnd());

        public static readonly BindableProperty DurationProperty = DurationPropertyKey.BindableProperty;

        public TimeSpan Duration => (TimeSpan)GetValue(DurationProperty);

        TimeSpan IVideoPlayerController.Duration
        {
            get => Duration;
            set => SetValue(DurationPropertyKey, value);
        }

        static readonly BindablePropertyKey PositionPropertyKey =
            BindableProperty.CreateReadOnly(nameof(Position), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero,
                propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer)bindable).SetTimeToEnd());

        public static readonly BindableProperty PositionProperty = PositionPropertyKey.BindableProperty;

        public TimeSpan Position => (TimeSpan)GetValue(PositionProperty);

        TimeSpan IVideoPlayerController.Position
        {
            get => Position;
            set => SetValue(PositionPropertyKey, value);
        }

        static readonly BindablePropertyKey TimeToEndPropertyKey =
            BindableProperty.CreateReadOnly(nameof(TimeToEnd), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero);

        public static readonly BindableProperty TimeToEndProperty = TimeToEndPropertyKey.BindableProperty;

        public TimeSpan TimeToEnd => (TimeSpan)GetValue(TimeToEndProperty);

        /// <summary>
        /// Duration minus Position: with 300 s and 120 s it is 180 s; while Duration is zero, as
        /// for a length the renderer cannot know, it is minus the position.
        /// </summary>
        void SetTimeToEnd()
        {
            SetValue(TimeToEndPropertyKey, Duration - Position);
        }

        /// <summary>
        /// Raises PlayRequested for the renderer to act on; with no renderer subscribed, nothing
        /// happens.
        /// </summary>
        public void Play()
        {
            PlayRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            PauseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
