/*
 * Wraps a live stream model for binding and offers a choice among up to three server URLs. Each
 * non-null URL becomes a VideoServerUrlViewModel named after its slot, and the first one is
 * preselected. UrlSelectedCommand moves the IsSelected flag by name and closes the server panel.
 * The other commands replace the application's root page with the main, favourites or Quran
 * screen, and thumbnail falls back to a bundled image.
 */
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Evvanix.Mobile.ViewModel
{
    public class LiveStreamViewModel : NotifiedObject
    {
        private WebAPIService _webApi;

        private bool _IsServerPannelVisible;

        public bool IsServerPannelVisible
        {
            get { return _IsServerPannelVisible; }
            set { _IsServerPannelVisible = value; OnPropertyChanged("IsServerPannelVisible"); }
        }

        private VideoServerUrlViewModel _SelectedLiveStreamUrl;

        public VideoServerUrlViewModel SelectedLiveStreamUrl
        {
            get { return _SelectedLiveStreamUrl; }
            set
            {
                // The setter only sets IsSelected on the new value and never clears it on others;
                // UrlSelectedCommand does that clearing before assigning.
                _SelectedLiveStreamUrl = value; 
                if (_SelectedLiveStreamUrl != null)
                    _SelectedLiveStreamUrl.IsSelected = true;
                OnPropertyChanged("SelectedLiveStreamUrl");
            }
        }

        private ObservableCollection<VideoServerUrlViewModel> _LiveStreamUrls;

        public ObservableCollection<VideoServerUrlViewModel> LiveStreamUrls
        {
            get { return _LiveStreamUrls; }
            set { _LiveStreamUrls = value; OnPropertyChanged("LiveStreamUrls"); }
        }

        public LiveStreamModel Model { get; set; }
        public LiveStreamViewModel(LiveStreamModel model)
        {
            Model = model;

            _webApi = new WebAPIService();

            LiveStreamUrls = new ObservableCollection<VideoServerUrlViewModel>();

            // Labels follow the slot, not the list position. With Url1 null and Url2 and Url3 set,
            // the list holds lblServer + " 2" and lblServer + " 3", and the " 2" entry is
            // preselected.
            if(Model.Url1 != null)
            {
                LiveStreamUrls.Add(new VideoServerUrlViewModel(Model.Url1, MainResource.lblServer + " 1"));
            }

            if (Model.Url2 != null)
            {
                LiveStreamUrls.Add(new VideoServerUrlViewModel(Model.Url2, MainResource.lblServer + " 2"));
            }

            if (Model.Url3 != null)
            {
                LiveStreamUrls.Add(new VideoServerUrlViewModel(Model.Url3, MainResource.lblServer + " 3"));
            }



            // With no URLs, the selection stays null and the panel has nothing to list.
            SelectedLiveStreamUrl = LiveStreamUrls.Count > 0 ? LiveStreamUrls.FirstOrDefault() : null;
            
            ShowServersPannelCommand = new Command(() =>
            {
                IsServerPannelVisible = !IsServerPannelVisible;
            });

            UrlSelectedCommand = new Command<VideoServerUrlViewModel>((u) =>
            {
                LiveStreamUrls.ForEach(url =>
                {
                    // Matching is by Name, which is unique here because each slot appends a
                    // different number. When u comes from this list, exactly one entry ends up
                    // selected.
                    url.IsSelected = url.Name == u.Name;
                });

                var temp = LiveStreamUrls.Where(t => t.IsSelected).FirstOrDefault();

                if (temp != null)
                {
                    SelectedLiveStreamUrl = temp;
                }

                // The panel is closed even when no entry matched.
                IsServerPannelVisible = false;
            });

            MainPageCommand = new Command(() =>
            {
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new MainScreenPage());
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

        public string thumbnail
        {
            get
            {
                // Any URL containing "http" is used as is; null, empty or other values, such as a
                // bare file name, show TempLiveStreamThumb.png instead.
                if (!string.IsNullOrEmpty(Model.ThumbnailUrl) && Model.ThumbnailUrl.Contains("http"))
                {
                    return Model.ThumbnailUrl;
                }
                else
                    return "TempLiveStreamThumb.png";
            }
        }

        public ICommand UrlSelectedCommand { get; set; }

        public Command ShowServersPannelCommand { get; }
        public ICommand MainPageCommand { get; set; }
        public ICommand FavoritePageCommand { get; set; }
        public ICommand GoQuranPageCommand { get; set; }
    }
}
