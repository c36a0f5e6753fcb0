/*
 * Plays a VideoModel's video on a page bound to a PlaySourahViewModel built in the constructor.
 * Clicks pause or resume the videoPlayer, status updates restart it near the end when repeat is
 * set, and a back press with an empty navigation stack replaces the main page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Evvanix.Mobile.Model;
using Evvanix.Mobile;
using Evvanix.Mobile.FormsVideoLibrary;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.Services;
using Evvanix.Mobile.ViewModel;

namespace Evvanix.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaySourahPage : ContentPage
    {
	    public PlaySourahViewModel ViewModel { get; set; }

		public PlaySourahPage ( VideoModel videomodel )
        {
            InitializeComponent();
            FlowDirection = LocalizationService.Current.AppFlowDirection;
            
            this.ViewModel = new PlaySourahViewModel( videomodel );

            this.BindingContext = this.ViewModel;
        }

		
		private void OnPlayPauseButtonClicked( object sender, EventArgs e )
		{
			if ( videoPlayer.Status == VideoStatus.Playing )
			{
				videoPlayer.Pause();
			}
			
			if ( videoPlayer.Status == VideoStatus.Paused )
			{
				videoPlayer.Play();
			}
		}

		protected override bool OnBackButtonPressed()
		{
			if ( Navigation.NavigationStack.Count == 0 )
			{
				// With nothing to pop, a fresh NavigationPage around MainScreenPage becomes the
				// root, and returning true stops the default back handling.
				Application.Current.MainPage = new NavigationPage( new MainScreenPage() );
				return true;
			}
			return base.OnBackButtonPressed();
		}

		private void videoPlayer_UpdateStatus( object sender, EventArgs e )
		{
			if (this.ViewModel != null && this.ViewModel.VideoDetailVM != null) {
				// Playback restarts once half a second or less remains, so a repeating video loops
				// instead of stopping.
				if (this.videoPlayer.TimeToEnd <= TimeSpan.FromSeconds (0.5) & this.ViewModel.VideoDetailVM.videoVM.IsRepeate) {
					this.videoPlayer.Play ();
				}
			}
		}
	}
}
