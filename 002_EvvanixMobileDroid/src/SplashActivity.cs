/*
 * Shows a launcher splash screen, then on each resume starts a background task that waits briefly
 * and opens MainActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using System.Threading.Tasks;

namespace Evvanix.Mobile.Droid
{
    /// <summary>
    /// NoHistory keeps the splash out of the back stack, so returning from MainActivity does not
    /// land here again.
    /// </summary>
    [Activity(Icon = "@mipmap/evvanix", Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {

        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);

            Log.Debug(TAG, "SplashActivity.OnCreate");
        }

        protected override void OnResume()
        {

            base.OnResume();

            // The startup work runs as a separate task so that OnResume returns at once instead of
            // waiting out the delay.
            Task startupWork = new Task(() => { SimulateStartup(); });
            startupWork.Start();
        }

        /// <summary>
        /// This empty override ignores the back button while the splash is showing.
        /// </summary>
        public override void OnBackPressed() { }

        // Simulates background work that happens behind the splash screen
        async void SimulateStartup()
        {
            Log.Debug(TAG, "Performing some startup work that takes a bit of time.");
            await Task.Delay(10); // Simulate a bit of startup work.
            Log.Debug(TAG, "Startup work is finished - starting MainActivity.");
            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }
    }
}
