/*
 * Sets up the app at launch. It enables experimental Xamarin.Forms controls and reapplies the
 * current language. It creates the shared Favorites and RecentViewed collections in Constants and
 * fills them from stored JSON preferences on background tasks, then shows MainScreenPage. Those
 * loads are not awaited, so the main screen can appear before their items are added on the main
 * thread. OnStart then starts App Center analytics and crash reporting.
 */
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Evvanix.Mobile.Enums;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvanix.Mobile
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Flags are set before MainScreenPage is built so that its pages can use these
            // experimental controls.
            Device.SetFlags(new[]{ "RadioButton_Experimental", "IndicatorView_Experimental", "Shapes_Experimental", "MediaElement_Experimental" });
            // Both collections must exist before the loaders run, because the loaders add into
            // them; replacing them later would lose any loaded items.
            Constants.Favorites = new System.Collections.ObjectModel.ObservableCollection<VideoViewModel>();
            Constants.RecentViewed = new System.Collections.ObjectModel.ObservableCollection<VideoViewModel>();
            // The stored language is read and set again, so the language view model below starts
            // with the same selection.
            var currLang = Services.LocalizationService.Current.GetCurrentLanguage();
            Services.LocalizationService.Current.SetCurrentLanguage(currLang, true);
            Constants.LangsViewModel = new LanguagesViewModel();
            Constants.LangsViewModel.LoadLanguageSelectedCommand.Execute(currLang);
            LoadFavotites();
            LoadRecentViewed();
            MainPage  = new MainScreenPage();
        }
        /// <summary>
        /// Runs in the background so startup does not wait on reading and deserializing; items may
        /// arrive after the main screen appears, and are added on the main thread. A missing key,
        /// null result or empty list leaves the collection empty.
        /// </summary>
        void LoadRecentViewed()
        {
            Task.Run(() => 
            {
                var recentJson = Preferences.Get(Constants.RecentViewedPrefKey, default(string));
                if (recentJson != null)
                {
                    // Blocking on Result is done on the pool thread, not on the UI thread.
                    var lstRecentViewed = SerializerHelper.Deserialize<System.Collections.Generic.List<VideoModel>>(recentJson).Result;
                    if (lstRecentViewed != null && lstRecentViewed.Count > 0)
                    {
                        // Items go through the main thread because these shared collections may be
                        // bound to the UI.
                        MainThread.BeginInvokeOnMainThread(() => lstRecentViewed.ForEach(vF => Constants.RecentViewed.Add(new VideoViewModel(vF))));
                    }
                }
            });
        }
        
        /// <summary>
        /// Works like LoadRecentViewed, but uses the favorites key and collection.
        /// </summary>
        void LoadFavotites() 
        {
            Task.Run(() => 
            {
                var favJson = Preferences.Get(Constants.FavoritesPrefKey, default(string));
                if (favJson != null) 
                {
                    var lstFavorites = SerializerHelper.Deserialize<System.Collections.Generic.List<VideoModel>>(favJson).Result;                    
                    if (lstFavorites != null && lstFavorites.Count > 0){
                        MainThread.BeginInvokeOnMainThread(() => lstFavorites.ForEach(vF => Constants.Favorites.Add(new VideoViewModel(vF))));
                    }
                }
            });
        }
        protected override void OnStart()
        {
            // Runs on start only, enabling both analytics and crash reporting.
            AppCenter.Start("android=YOUR_ANDROID_APP_SECRET;" +
                  "ios={YOUR_IOS_APP_SECRET;}",
                  typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
