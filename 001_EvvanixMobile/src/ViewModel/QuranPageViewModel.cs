/*
 * Drives a page that lists videos filtered by a chosen reader and sourah. The constructor starts
 * background loads of the reader and sourah lists and wires the commands. Choosing a reader or a
 * sourah goes through the property setters, which refresh the dependent display properties and
 * call GetVideos. GetVideos swaps in a fresh video collection on each call and fills it when the
 * web request returns, so only the newest query's collection stays bound and ends the loading
 * state. Commands that change the selection also set IsSelected on the matching list items by
 * comparing model Ids.
 */
using Microsoft.AppCenter.Crashes;
using Evvanix.Mobile.Enums;
using Evvanix.Mobile.FormsVideoLibrary;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Evvanix.Mobile.ViewModel
{
    public class QuranPageViewModel : NotifiedObject
    {
        private ObservableCollection<ReaderViewModel> _readers;
        public ObservableCollection<ReaderViewModel> Readers
        {
            get { return _readers; }
            set { _readers = value; OnPropertyChanged(nameof(Readers)); OnPropertyChanged(nameof(ReaderTitle)); }
        }

        private ReaderViewModel _selecedreader;
        /// <summary>
        /// Holds the reader chosen by ReaderSelectedCommand; it is committed to SelectedReader when
        /// it has a model, either at once or by ConfirmReaderCommand.
        /// </summary>
        private ReaderViewModel tempSelectedReader;
        public ReaderViewModel SelectedReader
        {
            get { return _selecedreader; }
            set
            {
                _selecedreader = value; OnPropertyChanged(nameof(SelectedReader)); OnPropertyChanged(nameof(ReaderTitle)); OnPropertyChanged(nameof(ReaderSelectionTextColor));
                OnPropertyChanged(nameof(ReaderSelectionBGColor)); OnPropertyChanged(nameof(IsShowQuranList));
                OnPropertyChanged(nameof(IsShowQuranListPlaceHolder));
                // Every assignment starts a new video query, even when the same reader is assigned
                // again.
                GetVideos();
            }
        }

        private ObservableCollection<VideoViewModel> _videos;
        public ObservableCollection<VideoViewModel> videos
        {
            get { return _videos; }
            // Raises the list and placeholder flags as well, because both read this collection's
            // Count.
            set { _videos = value; OnPropertyChanged(nameof(videos)); OnPropertyChanged(nameof(IsShowQuranList)); OnPropertyChanged(nameof(IsShowQuranListPlaceHolder)); }
        }
        public bool IsShowQuranList => videos.Count > 0;
        public bool IsShowQuranListPlaceHolder => !IsShowQuranList;
        WebAPIService _webApi;
        /// <summary>
        /// Falls back to the localized prompt while no reader with a model is chosen; SourahName
        /// below follows the same rule for the sourah.
        /// </summary>
        public string ReaderTitle => SelectedReader == null || SelectedReader.model == null ? MainResource.lblSelectReader : SelectedReader.model.ReaderName;
        public string SourahName => SelectedSourah == null || SelectedSourah.Model == null ? MainResource.lblSelectSoura : SelectedSourah.Model.Name;

        private bool _IsReaderVisible;
        public bool IsReaderVisible
        {
            get { return _IsReaderVisible; }
            set { _IsReaderVisible = value; OnPropertyChanged(nameof(IsReaderVisible)); }
        }

        /// <summary>
        /// Each colour pair swaps once a reader with a model is chosen; the sourah pair below
        /// applies the same test to SelectedSourah.
        /// </summary>
        public string ReaderSelectionTextColor => SelectedReader == null || SelectedReader.model == null ? "#DE974E" : "#FFFFFF";
        public string ReaderSelectionBGColor => SelectedReader == null || SelectedReader.model == null ? "#036177" : "#DE974E";

        private SourahViewModel _SelectedSourah;
        public SourahViewModel SelectedSourah
        {
            get { return _SelectedSourah; }
            set { _SelectedSourah = value; OnPropertyChanged(nameof(SelectedSourah)); OnPropertyChanged(nameof(SourahName)); OnPropertyChanged(nameof(SourahSelectionTextColor));
                // GetVideos runs before the list flags are raised, so the flags report the fresh
                // empty collection and the placeholder shows until results arrive.
                OnPropertyChanged(nameof(SourahSelectionBGColor)); GetVideos(); OnPropertyChanged(nameof(IsShowQuranList)); OnPropertyChanged(nameof(IsShowQuranListPlaceHolder));
            }
        }

        public string SourahSelectionTextColor => SelectedSourah == null || SelectedSourah.Model == null ? "#DE974E" : "#FFFFFF";
        public string SourahSelectionBGColor => SelectedSourah == null || SelectedSourah.Model == null ? "#036177" : "#DE974E";
        private ObservableCollection<SourahViewModel> _SourahList;
        public ObservableCollection<SourahViewModel> SourahList
        {
            get { return _SourahList; }
            set { _SourahList = value; OnPropertyChanged(nameof(SourahList)); }
        }

        private bool _IsSourahPannelVisible;
        public bool IsSourahPannelVisible
        {
            get { return _IsSourahPannelVisible; }
            set { _IsSourahPannelVisible = value; OnPropertyChanged(nameof(IsSourahPannelVisible)); }
        }
        private bool _IsLoading;
        public bool IsLoading
        {
            get { return _IsLoading; }
            set { _IsLoading = value; OnPropertyChanged(nameof(IsLoading)); }
        }
        /// <summary>
        /// When rvmParam is given, that reader is selected and confirmed at the end, after the
        /// commands exist.
        /// </summary>
        public QuranPageViewModel(INavigation nav, ReaderViewModel rvmParam = null)
        {
            Navigation = nav;
            Readers = new ObservableCollection<ReaderViewModel>();
            SourahList = new ObservableCollection<SourahViewModel>();
            videos = new ObservableCollection<VideoViewModel>();
            _webApi = new WebAPIService();
            // The continuation runs off the UI thread, so it adds to the bound collection on the
            // main thread. If the task faults, Result throws inside the continuation and nothing
            // is added.
            _webApi.GetAllReaders((int)LocalizationService.Current.GetCurrentLanguage()).ContinueWith((ReadersResult) =>
            {
                var lst = ReadersResult.Result;
                if (lst != null && lst.Count > 0)
                {
                    MainThread.BeginInvokeOnMainThread(() => lst.ForEach(r =>
                    {
                        Readers.Add(new ReaderViewModel(r));
                    }));
                }
            });
            // Sourahs are sorted by Id before they are added, while readers above are added in the
            // order the service returns them.
            _webApi.GetSourahList((int)LocalizationService.Current.GetCurrentLanguage()).ContinueWith((lst) =>
            {
                var data = lst.Result;
                if (data != null && data.Count > 0)
                {
                    MainThread.BeginInvokeOnMainThread(() => data.OrderBy(o => o.Id).ToList().ForEach(s => SourahList.Add(new SourahViewModel(s))));
                }
            });
            // Marks the tapped reader across the list by Id. If it has a model, it is committed at
            // once, so the panel closes without ConfirmReaderCommand.
            ReaderSelectedCommand = new Command<ReaderViewModel>((rvm) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    tempSelectedReader = rvm;
                    Readers.ForEach(r => r.IsSelected = rvm.model.Id == r.model.Id);
                    if (tempSelectedReader != null && tempSelectedReader.model != null)
                    {
                        SelectedReader = tempSelectedReader;
                        IsReaderVisible = false;
                    }
                });
            });
            ToggleReadersPanalCommand = new Command(() =>
            {
                IsReaderVisible = !IsReaderVisible;
            });

            // Commits the pending reader again; because SelectedReader's setter always queries,
            // this fetches the videos a second time for the same reader.
            ConfirmReaderCommand = new Command(() =>
            {
                if (tempSelectedReader != null && tempSelectedReader.model != null)
                {
                    SelectedReader = tempSelectedReader;
                    IsReaderVisible = false;
                }
            });

            ToggleSourahPanalCommand = new Command(() =>
            {
                IsSourahPannelVisible = !IsSourahPannelVisible;
            });
            // Runs on the calling thread. The sourah is assigned first, which starts its query;
            // then the list highlights are updated by Id and the panel closes.
            SelectSourahCommand = new Command<SourahViewModel>((svm) =>
            {
                SelectedSourah = svm;
                SourahList.ForEach(s =>
                {
                    s.IsSelected = (s.Model.Id == svm.Model.Id);
                });
                IsSourahPannelVisible = false;
            });
            // Replaces the root page with a new navigation stack, so the current page and its
            // history are dropped; the command parameter is ignored.
            MainPageCommand = new Command((o) =>
            {
                Application.Current.MainPage = new NavigationPage(new MainScreenPage());
            });
            // Works like MainPageCommand, for the favourites page.
            FavoritePageCommand = new Command((o) =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new FavoritePage());
            });

            // Pushes the playback page for the tapped video; any failure is shown as a long alert
            // through the IMessage service and reported to App Center.
            PlayVideoCommand = new Command<VideoViewModel>(async (VideoViewModel vvm) =>
            {
                try
                {
                    await Navigation.PushAsync(new PlaySourahPage(vvm.model));
                }
                catch (Exception ex)
                {
                    DependencyService.Get<IMessage>().LongAlert(ex.Message);
                    Crashes.TrackError(ex);
                }
            });

            // Opening the page for a given reader runs the normal selection path, then confirms it.
            // On the main thread the selection runs at once, so both set SelectedReader and query
            // the videos; each query fills only the list it created.
            if (rvmParam != null)
            {
                ReaderSelectedCommand.Execute(rvmParam);
                ConfirmReaderCommand.Execute(null);
            }
        }
        /// <summary>
        /// Example: choosing a reader starts query A with collection A, and choosing a sourah
        /// before A returns starts query B and binds collection B. When A returns, it fills only
        /// collection A, which is no longer bound, and IsLoading stays true. When B returns,
        /// collection B is filled and loading ends. A reader or sourah Id is sent as null when none
        /// is chosen.
        /// </summary>
        public void GetVideos()
        {
            var requested = videos = new ObservableCollection<VideoViewModel>();
            IsLoading = true;
            _webApi.GetFilteredVideos((int)LocalizationService.Current.GetCurrentLanguage(), SelectedReader?.model?.Id,
                SelectedSourah?.Model?.Id).ContinueWith(res =>
            {
                var vidList = res.Result;
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // A null result adds nothing. Items are sorted by Id and go into the
                    // collection this query created, not into whichever collection is bound now.
                    vidList?.OrderBy(o => o.Id).ToList().ForEach(v => requested.Add(new VideoViewModel(v)));
                    OnPropertyChanged(nameof(videos)); OnPropertyChanged(nameof(IsShowQuranList)); OnPropertyChanged(nameof(IsShowQuranListPlaceHolder));
                    // Reassigning the bound collection runs the setter, which raises the same
                    // three notifications again.
                    videos = videos;
                    // Only the latest query ends the loading state; an older one leaves it on.
                    if (requested == videos)
                        IsLoading = false;
                });
            });
        }
        /// <summary>
        /// PlayVideoCommand uses this to push the playback page.
        /// </summary>
        public INavigation Navigation { get; set; }
        public ICommand ReaderSelectedCommand { get; set; }
        public ICommand ToggleReadersPanalCommand { get; set; }
        public ICommand ConfirmReaderCommand { get; set; }
        public ICommand ToggleSourahPanalCommand { get; set; }
        public ICommand SelectSourahCommand { get; set; }
        public ICommand MainPageCommand { get; set; }
        public Command FavoritePageCommand { get; }
        public Command<VideoViewModel> PlayVideoCommand { get; }

    }
    /// <summary>
    /// Wraps a reader model with an IsSelected flag for highlighting; the commands above tell
    /// readers apart by model.Id, not by instance.
    /// </summary>
    public class ReaderViewModel : NotifiedObject
    {
        public ReaderModel model { get; set; }
        public ReaderViewModel(ReaderModel Model)
        {
            model = Model;
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged(nameof(IsSelected)); }
        }

    }
}
