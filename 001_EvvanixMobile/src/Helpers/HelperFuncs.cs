using System.Collections.Generic;
using System.Linq;
using Evvanix.Mobile.ViewModel;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Evvanix.Mobile.Helpers
{
    /// <summary>
    /// Saves the models of the shared lists as JSON under the keys App loads them from.
    /// </summary>
    public static class HelperFuncs
    {
        public static void SaveFavoritesToPreferances()
        {
            Save(Constants.FavoritesPrefKey, Constants.Favorites);
        }

        public static void SaveRecentToPreferances()
        {
            Save(Constants.RecentViewedPrefKey, Constants.RecentViewed);
        }

        static void Save(string key, IEnumerable<VideoViewModel> videos)
        {
            Preferences.Set(key, JsonConvert.SerializeObject(videos.Select(v => v.model).ToList()));
        }
    }
}
