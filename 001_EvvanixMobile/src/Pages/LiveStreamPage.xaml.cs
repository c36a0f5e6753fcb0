/*
 * Plays a live stream in a video player on a page bound to the supplied view model. The
 * constructor hides the view model's server panel before binding, and the back button closes that
 * panel if it is open, otherwise it leaves the page.
 */
using System;
using Evvanix.Mobile.FormsVideoLibrary;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Services;
using Evvanix.Mobile.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvanix.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveStreamPage : ContentPage
    {
        LiveStreamViewModel _ViewModel;
        public LiveStreamPage(LiveStreamViewModel ViewModel)
        {
            InitializeComponent();
            this.FlowDirection = LocalizationService.Current.AppFlowDirection;


            _ViewModel = ViewModel;
            // Starting hidden means the first back press leaves the page unless the panel is
            // opened later.
            _ViewModel.IsServerPannelVisible = false;
            BindingContext = _ViewModel;
        }

        void btnPlayStop_Clicked(object sender, EventArgs e)
        {
            if (videoPlayer.Status == VideoStatus.Playing)
            {
                videoPlayer.Pause();
            }

            if (videoPlayer.Status == VideoStatus.Paused)
            {
                videoPlayer.Play();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (_ViewModel.IsServerPannelVisible == true)
            {
                _ViewModel.IsServerPannelVisible = false;
                return true;
            }
            else
            {
                // Swaps in a new root page instead of popping. Returning true in both branches
                // stops the platform's default back handling.
                Application.Current.MainPage = new NavigationPage(new MainScreenPage());
                return true;
            }
        }
    }
}
