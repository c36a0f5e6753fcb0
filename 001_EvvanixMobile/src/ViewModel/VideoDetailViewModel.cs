/*
 * Prepares a video's detail page. It wraps the video info, turns each non-empty server URL of the
 * model into a named, selectable entry and preselects the first entry. UrlSelectedCommand moves
 * the selection by comparing entry names and closes the server panel, which
 * ShowServersPannelCommand toggles. Each entry keeps the raw URL together with a video source
 * built from the escaped URL.
 */
using Evvanix.Mobile.FormsVideoLibrary;
using Evvanix.Mobile.Model;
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
    public class VideoDetailViewModel : NotifiedObject
    {
        public VideoDetail Model { get; set; }
        private VideoViewModel _videoVM;
        public VideoViewModel videoVM
        {
            get { return _videoVM; }
            set { _videoVM = value; OnPropertyChanged(nameof(videoVM)); }
        }
        public VideoDetailViewModel(VideoDetail model)
        {
            Model = model;
            // VideoViewModel's constructor sets IsFavorite when the favourites list already holds
            // this video's Id.
            videoVM = new VideoViewModel(model.VideoInfo);

            LiveStreamUrls = new ObservableCollection<VideoServerUrlViewModel>();
            // Labels keep their slot number even when earlier slots are empty: with only VideoUrl2
            // and VideoUrl3 set, the entries are the server label plus 2 and the server label plus
            // 3.
            if (!string.IsNullOrEmpty(Model.VideoUrl1))
            {
                LiveStreamUrls.Add(new VideoServerUrlViewModel(Model.VideoUrl1, MainResource.lblServer + " 1"));
            }
            if (!string.IsNullOrEmpty(Model.VideoUrl2))
            {
                LiveStreamUrls.Add(new VideoServerUrlViewModel(Model.VideoUrl2, MainResource.lblServer + " 2"));
            }
            if (!string.IsNullOrEmpty(Model.VideoUrl3))
            {
                LiveStreamUrls.Add(new VideoServerUrlViewModel(Model.VideoUrl3, MainResource.lblServer + " 3"));
            }

            // Null when no URL was set; otherwise the setter also marks the first entry as
            // selected, so it shows highlighted.
            SelectedLiveStreamUrl = LiveStreamUrls.Count > 0 ? LiveStreamUrls.FirstOrDefault() : null;

            ShowServersPannelCommand = new Command(() =>
            {
                IsServerPannelVisible = !IsServerPannelVisible;
            });
            UrlSelectedCommand = new Command<VideoServerUrlViewModel>(u =>
            {
                // Names differ by their slot number, so at most one entry matches. If the passed
                // entry's name matches none, every flag is cleared, the previous selection stays
                // and the panel still closes.
                LiveStreamUrls.ForEach(url =>
                {
                    url.IsSelected = url.Name == u.Name;
                });
                var i = LiveStreamUrls.Where(t => t.IsSelected).FirstOrDefault();
                if (i != null)
                {
                    SelectedLiveStreamUrl = i;
                }
                IsServerPannelVisible = false;
            });
        }
        private bool _IsServerPannelVisible;
        private VideoServerUrlViewModel _SelectedLiveStreamUrl;
        private ObservableCollection<VideoServerUrlViewModel> _LiveStreamUrls;

        public ICommand UrlSelectedCommand { get; set; }
        public ICommand UrlSelectedCommandx { get; set; }
        public Command ShowServersPannelCommand { get; }
        public bool IsServerPannelVisible
        {
            get { return _IsServerPannelVisible; }
            set { _IsServerPannelVisible = value; OnPropertyChanged(nameof(IsServerPannelVisible)); }
        }
        /// <summary>
        /// The setter only sets the new entry's flag and clears no other. A caller that switches
        /// the selection must clear the other flags first, as UrlSelectedCommand does.
        /// </summary>
        public VideoServerUrlViewModel SelectedLiveStreamUrl
        {
            get { return _SelectedLiveStreamUrl; }
            set
            {
                _SelectedLiveStreamUrl = value;
                if (_SelectedLiveStreamUrl != null)
                    _SelectedLiveStreamUrl.IsSelected = true;
                OnPropertyChanged(nameof(SelectedLiveStreamUrl));
            }
        }
        public ObservableCollection<VideoServerUrlViewModel> LiveStreamUrls
        {
            get { return _LiveStreamUrls; }
            set { _LiveStreamUrls = value; OnPropertyChanged(nameof(LiveStreamUrls)); }
        }

    }
    public class VideoServerUrlViewModel : NotifiedObject
    {
        public string Url { get; set; }
        private UriVideoSource _urivideosource;
        public UriVideoSource urivideosource
        {
            get { return _urivideosource; }
            set { _urivideosource = value; OnPropertyChanged(nameof(urivideosource)); }
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged(nameof(Name)); }
        }
        private bool _IsSelected;

        public string SelectedTextColor => IsSelected ? "#DE974E" : "#6A6760";
        /// <summary>
        /// Url keeps the string as given, while the video source gets the escaped form; for
        /// example, a space becomes %20.
        /// </summary>
        public VideoServerUrlViewModel(string url, string name)
        {
            Url = url;
            urivideosource = new UriVideoSource()
            {
                Uri = System.Uri.EscapeUriString(url)
            };
            Name = name;
        }
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged(nameof(IsSelected)); OnPropertyChanged(nameof(SelectedTextColor)); }
        }

    }
}
