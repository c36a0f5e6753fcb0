using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static Evvanix.Mobile.Enums.Enums;

namespace Evvanix.Mobile.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void PickingEnglishThenArabicSwitchesCultureDirectionTextsAndSavedLanguage()
        {
            var localization = LocalizationService.Current;

            localization.SetCurrentLanguage(Language.English);
            Assert.Equal("en", localization.CultureInfo.Name);
            Assert.Equal(FlowDirection.LeftToRight, localization.AppFlowDirection);
            Assert.Equal("Top Viewed", MainResource.lblTopViewed);
            Assert.Equal(2, Preferences.Get(Constants.CurrentLanguageKey, 0));
            Assert.Equal(Language.English, localization.GetCurrentLanguage());

            localization.SetCurrentLanguage(Language.Arabic);
            Assert.Equal("ar", localization.CultureInfo.Name);
            Assert.Equal(FlowDirection.RightToLeft, localization.AppFlowDirection);
            Assert.Equal("الأكثر مشاهدة", MainResource.lblTopViewed);
            Assert.Equal(1, Preferences.Get(Constants.CurrentLanguageKey, 0));
            Assert.Equal(Language.Arabic, localization.GetCurrentLanguage());
        }
    }
}
