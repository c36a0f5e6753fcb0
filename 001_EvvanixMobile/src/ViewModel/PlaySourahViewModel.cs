/*
 * Prepares the playback screen for one video. It requests the video's details in the background,
 * records the video at the front of the shared recently viewed list and saves that list, then sets
 * up commands. The favourite command toggles the video in Constants.Favorites and persists it, the
 * repeat command flips IsRepeate, and the others replace the root page with the main, favourites
 * or Quran screen.
 */
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Evvanix.Mobile.ViewModel
{
    public class PlaySourahViewModel : NotifiedObject
    {
        private VideoDetailViewModel _VideoDetailVM;

        public VideoDetailViewModel VideoDetailVM
        {
            get { return _VideoDetailVM; }
            set { _VideoDetailVM = value; OnPropertyChanged("VideoDetailVM"); }
        }

        private WebAPIService _webApi;
        public PlaySourahViewModel(VideoModel videomodel)
        {
            _webApi = new WebAPIService();

            // Not awaited: VideoDetailVM is filled in later from a pool thread, and stays null if
            // the request returns null.
            _webApi.GetVideoDetail((int)LocalizationService.Current.GetCurrentLanguage(), videomodel.Id).ContinueWith(vdr =>
             {
                 var v = vdr.Result;

                 if(v != null)
                 {
                    VideoDetailVM = new VideoDetailViewModel(v);
                 }
             });

            // Keeps the list at most ten entries, most recent first, with no duplicate Id. With
            // ten entries and a new video, the last entry is dropped and the new one inserted,
            // giving ten. If the video is already present, it is removed first, the count falls to
            // nine, nothing else is dropped, and it moves to the front.
            var existedvideo = Constants.RecentViewed.Where(r => r.model.Id == videomodel.Id).FirstOrDefault();
            if(existedvideo != null)
            {
                Constants.RecentViewed.Remove(existedvideo);
            }

            if (Constants.RecentViewed.Count >= 10)
            {
                Constants.RecentViewed.Remove(Constants.RecentViewed[Constants.RecentViewed.Count - 1]);
            }

            Constants.RecentViewed.Insert(0, new VideoViewModel(videomodel));

            HelperFuncs.SaveRecentToPreferances();

            MainPageCommand = new Command(() =>
            {
                try
                {
                    Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new MainScreenPage());

                }
                catch(Exception e)
                {
                    Crashes.TrackError(e);
                }
            });

            VideoFavotitesCommand = new Command<VideoViewModel>((vvm) =>
            {
                // Removes by Id: the stored view model may be another instance of the same video,
                // added on an earlier visit or loaded from preferences.
                if (vvm.IsFavorite)
                {
                    Constants.Favorites.Remove(Constants.Favorites.Where(v => v.model.Id == vvm.model.Id).FirstOrDefault());

                }
                else
                {
                    Constants.Favorites.Add(vvm);
                }
                // The flag is flipped after the list change, so the branch above reads the state
                // from before the tap.
                vvm.IsFavorite = !vvm.IsFavorite;
                HelperFuncs.SaveFavoritesToPreferances();
            });

            RepeateVideoCommand = new Command<VideoViewModel>((vvm) =>
            {
                vvm.IsRepeate = !vvm.IsRepeate;
            });

            FavoritePageCommand = new Command(() =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new FavoritePage());
            });

            GoQuranPageCommand = new Command(() =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new QuranPage());
            });
        }

        public ICommand MainPageCommand { get; set; }
        public ICommand VideoFavotitesCommand { get; set; }
        public ICommand RepeateVideoCommand { get; set; }
        public Command GoQuranPageCommand { get; }
        public Command FavoritePageCommand { get; }
    }
}
