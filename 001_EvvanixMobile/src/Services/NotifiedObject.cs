using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Evvanix.Mobile.Services
{
    /// <summary>
    /// Base class that raises PropertyChanged for the bindings.
    /// </summary>
    public class NotifiedObject : INotifyPropertyChanged
    {
        /// <summary>
        /// The event that can be subscribed to get notification about changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when OnPropertyChanged
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the name of the calling property when no argument is
            // passed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
