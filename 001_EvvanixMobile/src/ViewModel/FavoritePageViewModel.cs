/*
 * Backs the favourites screen with four commands. Two replace the application's root page with a
 * new navigation stack. One deletes a favourite from the shared Constants.Favorites list and saves
 * that list to preferences, and one opens a video by pushing onto the navigation stack passed to
 * the constructor.
 */
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Services;
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using System.Linq;

namespace Evvanix.Mobile.ViewModel
{
    public class FavoritePageViewModel : NotifiedObject
    {
        public INavigation Navigation { get; set; }
        public FavoritePageViewModel(INavigation nav)
        {
            Navigation = nav;
            MainPageCommand = new Command(() =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new Pages.MainScreenPage());
            });

            GoQuranPageCommand = new Command(() =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new QuranPage());
            });

            RemoveFromFavorites = new Command<VideoViewModel>((vvm) =>
            {
                // Matches by model Id, so the entry is found even when the tapped item is a
                // different VideoViewModel instance for the same video. Saving right after keeps
                // preferences in step with the list.
                Constants.Favorites.Remove(Constants.Favorites.Where(v => v.model.Id == vvm.model.Id).FirstOrDefault());
                HelperFuncs.SaveFavoritesToPreferances();
            });

            PlayVideoCommand = new Command<VideoViewModel>(async (vvm) =>
            {
                try
                {
                    // Pushing rather than replacing MainPage keeps this page underneath, so going
                    // back returns here; a failure is shown as a long alert and reported to App
                    // Center.
                    await Navigation.PushAsync(new PlaySourahPage(vvm.model));
                }
                catch (Exception e)
                {
                    DependencyService.Get<IMessage>().LongAlert(e.Message);
                    Crashes.TrackError(e);
                }
            });
        }

        public Command MainPageCommand { get; }
        public Command GoQuranPageCommand { get; }
        public Command RemoveFromFavorites { get; }
        public Command<VideoViewModel> PlayVideoCommand { get; }
    }
}
