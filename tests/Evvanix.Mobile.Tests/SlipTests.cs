using System.Linq;
using System.Threading;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.ViewModel;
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
            Phone.WaitUntil(() => Launcher.Launcher.Describe(quran).Any(l => l.StartsWith("  - ")));
            // The page asks twice (select, then confirm); let both answers arrive.
            Thread.Sleep(500);
            Assert.Equal(new[] { "  - سورة الفاتحة | عبد الباسط عبد الصمد | 12400 | 00:01:50", "  - سورة الكهف | عبد الباسط عبد الصمد | 7300 | 00:47:30" },
                Launcher.Launcher.Describe(quran).Where(l => l.StartsWith("  - ")));
        }
    }
}
