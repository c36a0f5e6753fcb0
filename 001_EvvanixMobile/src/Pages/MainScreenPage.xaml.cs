/*
 * Sets up the main screen by giving its two lists their item templates, applying the localization
 * service's flow direction and binding a new view model. The back button only hides the shared
 * language list when it is visible.
 */
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Services;
using Evvanix.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvanix.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class MainScreenPage : ContentPage
    {
        MainScreenViewModel viewModel;

        public MainScreenPage()
        {
            InitializeComponent();
            lstRecentViewed.ItemTemplate = LoadDataTemplate();
            lstReaders.ItemTemplate = CreateReaderTemplate();
            FlowDirection = LocalizationService.Current.AppFlowDirection;

            viewModel = new MainScreenViewModel();
            BindingContext = viewModel;           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
          
        }

        protected override bool OnBackButtonPressed()
        {
            if (Constants.LangsViewModel.IsLanguagesVisable)
            {
                Constants.LangsViewModel.IsLanguagesVisable = false;
            }
           
            // Returning true marks the back press as handled, so this page is never popped or
            // closed by the hardware back button.
            return true;
        }
    }
}
