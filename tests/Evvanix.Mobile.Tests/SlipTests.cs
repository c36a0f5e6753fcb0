using System.Linq;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Resx;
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
    }
}
