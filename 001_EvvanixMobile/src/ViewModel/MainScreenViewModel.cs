/*
 * Builds the home screen's data: the live stream, the top videos and the top readers for the
 * current language, plus the shared recently viewed list. The three web requests start together,
 * and the constructor blocks on Task.WaitAll until their continuations finish. So LiveStreamVM is
 * assigned when the constructor returns, while the list additions have only been queued to the
 * main thread. The commands swap Application.Current.MainPage for a new page, passing the live
 * stream view model, a video's model or a reader to the page that needs it.
 */
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evvanix.Mobile.ViewModel
{
    public class MainScreenViewModel : NotifiedObject
    {
        private WebAPIService _webApi;



        private ObservableCollection<VideoViewModel> _LastSeenVideos;

        public ObservableCollection<VideoViewModel> LastSeenVideos
        {
            get { return _LastSeenVideos; }
            set { _LastSeenVideos = value; OnPropertyChanged("LastSeenVideos"); }
        }

        private ObservableCollection<VideoViewModel> _TopVideos;

        public ObservableCollection<VideoViewModel> TopVideos
        {
            get { return _TopVideos; }
            set { _TopVideos = value; OnPropertyChanged("TopVideos"); }
        }

        private ObservableCollection<ReaderViewModel> _TopReaders;

        public ObservableCollection<ReaderViewModel> TopReaders
        {
            get { return _TopReaders; }
            set { _TopReaders = value; OnPropertyChanged("TopReaders"); }
        }

        private LiveStreamViewModel _LiveStreamVM;

        public LiveStreamViewModel LiveStreamVM
        {
            get { return _LiveStreamVM; }
            set { _LiveStreamVM = value; OnPropertyChanged("LiveStreamVM"); }
        }

        public bool ViewRecentSection
        {
            // Computed on read, and raised whenever the recent list changes.
            get { return Constants.RecentViewed.Count > 0; }
        }

        public MainScreenViewModel()
        {
            _webApi = new WebAPIService();

            TopVideos = new ObservableCollection<VideoViewModel>();
            LastSeenVideos = new ObservableCollection<VideoViewModel>();
            // Binds to Constants.RecentViewed itself rather than a copy, so entries that
            // PlaySourahViewModel inserts or removes show up here.
            LastSeenVideos = Constants.RecentViewed;
            // Raising ViewRecentSection on every change lets the recent section appear or hide as
            // the shared list goes from empty to non-empty and back.
            Constants.RecentViewed.CollectionChanged += (sender, e) => OnPropertyChanged(nameof(ViewRecentSection));
            TopReaders = new ObservableCollection<ReaderViewModel>();

            // The continuations run on pool threads; they set the live stream there and fill the
            // bound collections on the main thread.
            var liveTask = _webApi.GetLiveStream((int)LocalizationService.Current.GetCurrentLanguage()).ContinueWith(ls =>
            {
                // If the request faulted, Result rethrows here, and the exception then surfaces
                // from Task.WaitAll below as an AggregateException out of the constructor. A null
                // result leaves LiveStreamVM null.
                var temp = ls.Result;
                if (temp != null)
                {
                    LiveStreamVM = new LiveStreamViewModel(temp);
                }
            });

            var topVideosTask = _webApi.GetTopVideos((int)LocalizationService.Current.GetCurrentLanguage()).ContinueWith(videoResult =>
            {
                var videosList = videoResult.Result;
                if (videosList != null && videosList.Count > 0)
                {
                    // Additions go through the main thread because TopVideos is bound to the UI; a
                    // null or empty list adds nothing.
                    MainThread.BeginInvokeOnMainThread(() => videosList.ForEach(v =>
                    {
                        TopVideos.Add(new VideoViewModel(v));
                    }));
                }
            });

            var topReadersTask = _webApi.GetTopReaders((int)LocalizationService.Current.GetCurrentLanguage()).ContinueWith(ReadersResult =>
            {
                var readers = ReadersResult.Result;
                if (readers != null && readers.Count > 0)
                {
                    MainThread.BeginInvokeOnMainThread(() => readers.ForEach(r =>
                    {
                        TopReaders.Add(new ReaderViewModel(r));
                    }));
                }
            });

            // The Quran page lists all readers.
            ShowAllReaderCommand = new Command(() =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new QuranPage());
            });

            GoQuranPageCommand = new Command(() =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new QuranPage());
            });

            GotoLiveCommand = new Command(() =>
            {
                // Unlike the other screen changes, this page is not wrapped in a NavigationPage.
                // LiveStreamVM is passed as is and is null when the live stream request returned
                // nothing.
                Xamarin.Forms.Application.Current.MainPage = new LiveStreamPage(LiveStreamVM);
            });

            PlayVideoCommand = new Command<VideoViewModel>((vvm) =>
            {
                try
                {
                    // Replaces the root page directly. The catch covers failures while the page is
                    // constructed, showing the error as a long alert and reporting it to App
                    // Center.
                    Xamarin.Forms.Application.Current.MainPage = new PlaySourahPage(vvm.model);
                }
                catch(Exception e){
                    DependencyService.Get<IMessage>().LongAlert(e.Message);
                    Crashes.TrackError(e);
                }
            });

            FavoritePageCommand = new Command(() =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new FavoritePage());
            });

            ShowReaderCommand = new Command<ReaderViewModel>((rvm) =>
            {
                // Opens the Quran page for the tapped reader, whereas ShowAllReaderCommand opens
                // it without one.
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new QuranPage(rvm));
            });

            // If this constructor runs on the main thread, the queued additions only run after it
            // returns, so TopVideos and TopReaders are still empty at that point.
            Task.WaitAll(liveTask, topVideosTask, topReadersTask);
        }

        public ICommand ShowAllReaderCommand { get; set; }
        public ICommand GoQuranPageCommand { get; set; }
        public ICommand GotoLiveCommand { get; set; }

        public ICommand PlayVideoCommand { get; set; }
        public Command FavoritePageCommand { get; }
        public ICommand ShowReaderCommand { get; set; }
    }
}
