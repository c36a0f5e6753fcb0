/*
 * Shows Android toast messages through the application context, and registers with the
 * Xamarin.Forms dependency service so shared code can show them through IMessage.
 */
using Android.App;
using Android.Widget;
using Evvanix.Mobile.Services;

[assembly: Xamarin.Forms.Dependency(typeof(Evvanix.Mobile.Droid.Services.MessageAndroid))]

namespace Evvanix.Mobile.Droid.Services
{
    public class MessageAndroid : IMessage
    {
        public void LongAlert(string message)
        {
            Toast.MakeText(Application.Context, message, ToastLength.Long).Show();
        }

        public void ShortAlert(string message)
        {
            Toast.MakeText(Application.Context, message, ToastLength.Short).Show();
        }
    }
}
