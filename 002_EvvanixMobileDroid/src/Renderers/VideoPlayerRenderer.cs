/*
 * Binds a Forms VideoPlayer to a native VideoView. When an element attaches, the renderer creates
 * the view if it has none, loads the source and subscribes to the player's tick, play and pause
 * events, first unsubscribing from any element it replaces. A change to Source reloads the view.
 * The isPrepared flag is set by the view's Prepared event and cleared on each load, and it decides
 * whether a tick reports NotReady.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Widget;
using Evvanix.Mobile.Droid.Renderers;
using Evvanix.Mobile.FormsVideoLibrary;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(VideoPlayer), typeof(VideoPlayerRenderer))]
namespace Evvanix.Mobile.Droid.Renderers
{
    /// <summary>
    /// Plays a VideoPlayer's source on Android's VideoView, and on each UpdateStatus tick tells the
    /// player its status, duration and position.
    /// </summary>
    public class VideoPlayerRenderer : ViewRenderer<VideoPlayer, VideoView>
    {
        /// <summary>
        /// Set by the view's Prepared event and cleared by SetSource; each tick reads it to choose
        /// NotReady.
        /// </summary>
        bool isPrepared;

        public VideoPlayerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<VideoPlayer> args)
        {
            base.OnElementChanged(args);

            if (args.OldElement != null)
            {
                args.OldElement.UpdateStatus -= OnUpdateStatus;
                args.OldElement.PlayRequested -= OnPlayRequested;
                args.OldElement.PauseRequested -= OnPauseRequested;
            }

            if (args.NewElement != null)
            {
                // The VideoView is made once per renderer and reused when the element changes, so
                // its Prepared handler is attached only once.
                if (Control == null)
                {
                    var videoView = new VideoView(Context);
                    videoView.Prepared += (sender, e) => isPrepared = true;
                    SetNativeControl(videoView);
                }
                SetSource();
                args.NewElement.UpdateStatus += OnUpdateStatus;
                args.NewElement.PlayRequested += OnPlayRequested;
                args.NewElement.PauseRequested += OnPauseRequested;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);

            if (args.PropertyName == VideoPlayer.SourceProperty.PropertyName)
                SetSource();
        }

        void SetSource()
        {
            // Cleared first so that ticks report NotReady until the new source is prepared; a
            // blank or non-URI source leaves it false.
            isPrepared = false;
            if (Element.Source is UriVideoSource source && !string.IsNullOrWhiteSpace(source.Uri))
            {
                Control.SetVideoURI(Android.Net.Uri.Parse(source.Uri));
                if (Element.AutoPlay)
                    Control.Start();
            }
        }

        void OnUpdateStatus(object sender, EventArgs args)
        {
            var controller = (IVideoPlayerController)Element;
            // Prepared and playing gives Playing; prepared and not playing gives Paused.
            controller.Status = !isPrepared ? VideoStatus.NotReady : Control.IsPlaying ? VideoStatus.Playing : VideoStatus.Paused;
            // VideoView gives -1 while the length is unknown, as for a live stream.
            controller.Duration = TimeSpan.FromMilliseconds(Math.Max(0, Control.Duration));
            // Milliseconds become a TimeSpan: 12500 gives 12.5 s.
            controller.Position = TimeSpan.FromMilliseconds(Control.CurrentPosition);
        }

        void OnPlayRequested(object sender, EventArgs args)
        {
            Control.Start();
        }

        void OnPauseRequested(object sender, EventArgs args)
        {
            Control.Pause();
        }
    }
}
