/*
 * Wraps a sourah model with a selection flag for the sourah list; setting IsSelected also raises
 * SelectedTextColor, which switches between two fixed hex colours.
 */
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Services;

namespace Evvanix.Mobile.ViewModel
{
    public class SourahViewModel : NotifiedObject
    {
        public SourahModel Model { get; set; }
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged(nameof(IsSelected)); OnPropertyChanged(nameof(SelectedTextColor)); }
        }
        public string SelectedTextColor => IsSelected ? "#DE974E" : "#6A6760";
        public SourahViewModel(SourahModel model)
        {
            Model = model;
        }
    }
}
