/*
 * Android activity that hosts the app: it runs Forms.Init before App is constructed, then
 * LoadApplication shows App's main page.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Evvanix.Mobile.Droid
{
    [Activity(Label = "Evvanix", Icon = "@mipmap/evvanix", Theme = "@style/MainTheme")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
