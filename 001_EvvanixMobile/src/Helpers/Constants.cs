using System.Collections.ObjectModel;
using Evvanix.Mobile.ViewModel;

namespace Evvanix.Mobile.Helpers
{
    public static class Constants
    {
        /// <summary>
        /// Address of the recitation web service; each request appends its query, such as
        /// "Videos?LangID=1". Points at the service on this machine unless set otherwise.
        /// </summary>
        public static string APIURL { get; set; } = "http://127.0.0.1:5080/";

        public const string FavoritesPrefKey = "Favorites";
        public const string RecentViewedPrefKey = "RecentViewed";
        public const string CurrentLanguageKey = "CurrentLanguage";

        public static ObservableCollection<VideoViewModel> Favorites { get; set; }
        public static ObservableCollection<VideoViewModel> RecentViewed { get; set; }
        public static LanguagesViewModel LangsViewModel { get; set; }
    }
}
