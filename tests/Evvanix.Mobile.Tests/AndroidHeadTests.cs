/*
 * Two tests start the app through Launcher.Start and capture its console output with
 * ConsoleOutput.Of. The first checks that the startup line is written and that the page returned
 * is a MainScreenPage that is also the application's MainPage. The second puts a QuranPage
 * straight in as MainPage, plays a video from it, and checks that the refusal appears as a toast
 * and reaches Crashes.TrackError.
 */
using Android.OS;
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.ViewModel;
using Xamarin.Forms;
using Xunit;

namespace Evvanix.Mobile.Tests
{
    public class AndroidHeadTests
    {
        [Fact]
        public void MainLauncherStartsTheAppOnTheMainScreen()
        {
            Page shown = null;
            // shown is set inside the action because Of returns only the captured text.
            var output = ConsoleOutput.Of(() => shown = Launcher.Launcher.Start());

            Assert.Contains("Startup work is finished - starting MainActivity.", output);
            Assert.IsType<MainScreenPage>(shown);
            Assert.Same(Application.Current.MainPage, shown);
        }

        [Fact]
        public void RefusedNavigationShowsItsMessageAsAToastAndIsReported()
        {
            Launcher.Launcher.Start();
            // Android refuses PushAsync for a page that is not inside a NavigationPage.
            var page = Looper.MainLooper.Run(() => Application.Current.MainPage = new QuranPage());
            var video = new VideoViewModel(new VideoModel { Id = 1, Name = "Al-Fatiha" });

            var output = ConsoleOutput.Of(() => Looper.MainLooper.Run(() => ((QuranPageViewModel)page.BindingContext).PlayVideoCommand.Execute(video)));

            Assert.Contains("Toast (Long): PushAsync is not supported globally on Android, please use a NavigationPage.", output);
            Assert.Contains("Crashes.TrackError: InvalidOperationException: PushAsync is not supported globally on Android", output);
        }
    }
}
