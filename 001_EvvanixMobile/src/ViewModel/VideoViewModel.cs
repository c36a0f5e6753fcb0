/*
 * Wraps a video model with favourite and repeat flags and display values for the player. Favourite
 * status is read once, in the constructor, by looking for a saved favourite with the same model
 * Id; nothing here rereads that list afterwards. Each flag's setter also raises its icon name.
 */
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Services;
using System;
using System.Linq;

namespace Evvanix.Mobile.ViewModel
{
    public class VideoViewModel : NotifiedObject
    {
        public VideoModel model { get; set; }

        private bool _IsRepeate;
        private bool _IsFavorite;
        public VideoViewModel(VideoModel videomodel)
        {
            model = videomodel;
            if (Constants.Favorites.Where(f => f.model.Id == model.Id).FirstOrDefault() != null)
                IsFavorite = true;
        }
        public bool IsRepeate
        {
            get => _IsRepeate; set
            {
                _IsRepeate = value;
                OnPropertyChanged(nameof(IsRepeate));
                OnPropertyChanged(nameof(RepeateIcon));
            }
        }
        public string RepeateIcon => IsRepeate ? "PlayerforwardInactive" : "PlayerforwardActive";
        public bool IsFavorite
        {
            get => _IsFavorite; set
            {
                _IsFavorite = value;
                OnPropertyChanged(nameof(IsFavorite));
                OnPropertyChanged(nameof(FavoriteIcon));
            }
        }
        public string FavoriteIcon => IsFavorite ? "PlayerfavoriteInactive" : "PlayerfavoriteActive";

        /// <summary>
        /// Duration holds seconds and is formatted by TimeSpan, so 125 becomes 00:02:05.
        /// </summary>
        public string VideoDuration => TimeSpan.FromSeconds(model.Duration).ToString();

    }


}
