/*
 * Drives the app through Phone as a user would, with each test replaying one fault: a favourite
 * still stored after it is removed on a later visit, a reader's videos listed twice, and a late,
 * older video query overriding a newer one. Each test begins with Phone.Start, which clears saved
 * favourites and recent views and points Constants.APIURL at the test recitation service. That
 * reset keeps one test's URL swap from reaching the next test.
 */
using System.Linq;
using System.Threading;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.ViewModel;
using Xamarin.Forms;
using Xunit;

namespace Evvanix.Mobile.Tests
{
    /// <summary>
    /// Faults once seen in the jobs' rules, each through the job that showed it.
    /// </summary>
    public class SlipTests
    {
        [Fact]
        public void UnfavouritingOnALaterVisitRemovesTheStoredFavourite()
        {
            Phone.Start();
            Phone.Tap(JobTests.Icon(JobTests.PlayFromMainScreen(101), "PlayerfavoriteActive"));
            Phone.Tap(Phone.Label(Phone.Shown, MainResource.lblHome));

            // The second visit to video 101 shows the icon under its other name. Tapping it must
            // empty both the in-memory Constants.Favorites and the saved preference.
            Phone.Tap(JobTests.Icon(JobTests.PlayFromMainScreen(101), "PlayerfavoriteInactive"));

            Assert.Empty(Constants.Favorites);
            Assert.Empty(JobTests.Saved(Constants.FavoritesPrefKey));
        }

        [Fact]
        public void AReaderOpenedFromTheMainScreenListsEachOfItsVideosOnce()
        {
            var main = Phone.Start();
            var readers = Phone.List(main, ((MainScreenViewModel)main.BindingContext).TopReaders);
            Phone.Tap(Phone.Item<ReaderViewModel>(readers, r => r.model.Id == 2));

            var quran = Phone.Shows<QuranPage>();
            // Lines starting with two spaces and a dash are the video rows that Describe reports.
            // The first such row only shows that one answer has landed.
            Phone.WaitUntil(() => Launcher.Launcher.Describe(quran).Any(l => l.StartsWith("  - ")));
            // The page asks twice (select, then confirm); let both answers arrive.
            Thread.Sleep(500);
            // Expects exactly these two rows, each once; a duplicated answer would repeat a row
            // here.
            Assert.Equal(new[] { "  - سورة الفاتحة | عبد الباسط عبد الصمد | 12400 | 00:01:50", "  - سورة الكهف | عبد الباسط عبد الصمد | 7300 | 00:47:30" },
                Launcher.Launcher.Describe(quran).Where(l => l.StartsWith("  - ")));
        }

        [Fact]
        public void AnOlderVideoQueryAnsweringLateLeavesTheNewerOneLoading()
        {
            Phone.Tap(Phone.Label(Phone.Start(), MainResource.lblQuraan));
            var quran = Phone.Shows<QuranPage>();
            var viewModel = (QuranPageViewModel)quran.BindingContext;
            Phone.WaitUntil(() => viewModel.Readers.Count == 3 && viewModel.SourahList.Count == 4);
            // Requests made through HeldService wait until they are released by their query, so
            // the test chooses the order in which the answers arrive.
            using (var network = new HeldService(Constants.APIURL))
            {
                Constants.APIURL = network.Url;
                Phone.Tap(Phone.Label(quran, MainResource.lblSelectReader));
                Phone.Tap(Phone.Item<ReaderViewModel>(Phone.List(quran, viewModel.Readers), r => r.model.Id == 2));
                Phone.Tap(Phone.Label(quran, MainResource.lblSelectSoura));
                Phone.Tap(Phone.Item<SourahViewModel>(Phone.List(quran, viewModel.SourahList), s => s.Model.Id == 18));
                // Single also asserts that the page has exactly one loading indicator.
                var loading = Phone.Elements(quran).OfType<ActivityIndicator>().Single();

                // The older, reader-only query answers first. The page must ignore it while the
                // reader-and-sura query is still pending, so the indicator keeps running and no
                // rows appear.
                network.Release("Videos?LangID=1&ReadersID=2");
                Thread.Sleep(500);
                Assert.True(loading.IsRunning);
                Assert.DoesNotContain(Launcher.Launcher.Describe(quran), l => l.StartsWith("  - "));

                network.Release("Videos?LangID=1&ReadersID=2&SuraID=18");
                Phone.WaitUntil(() => !loading.IsRunning);
                Assert.Equal(new[] { "  - سورة الكهف | عبد الباسط عبد الصمد | 7300 | 00:47:30" },
                    Launcher.Launcher.Describe(quran).Where(l => l.StartsWith("  - ")));
            }
        }
    }
}
