/*
 * Checks that switching language through the shared LocalizationService.Current changes the
 * culture, the flow direction, the resource texts and the saved language preference together. That
 * singleton keeps its state from one test to the next. So each test first sets a known language
 * and does not rely on what an earlier test left.
 */
using System.Linq;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.Services;
using Evvanix.Mobile.ViewModel;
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
            // English is stored under the preference as 2 and Arabic as 1. The fallback of 0 makes
            // a missing key fail rather than pass.
            Assert.Equal(2, Preferences.Get(Constants.CurrentLanguageKey, 0));
            Assert.Equal(Language.English, localization.GetCurrentLanguage());

            localization.SetCurrentLanguage(Language.Arabic);
            Assert.Equal("ar", localization.CultureInfo.Name);
            Assert.Equal(FlowDirection.RightToLeft, localization.AppFlowDirection);
            Assert.Equal("الأكثر مشاهدة", MainResource.lblTopViewed);
            Assert.Equal(1, Preferences.Get(Constants.CurrentLanguageKey, 0));
            Assert.Equal(Language.Arabic, localization.GetCurrentLanguage());
        }

        [Fact]
        public void EveryListedLanguageAfterArabicIsLeftToRightAndIsFoundAgainFromItsCulture()
        {
            var localization = LocalizationService.Current;
            // Arabic is left out because it is the right-to-left case covered above. ToDictionary
            // below throws if the list names any language twice.
            var others = new LanguagesViewModel().Languages.Select(l => l.Model.LangEnum).Where(l => l != Language.Arabic);

            var switched = others.ToDictionary(language => language, language =>
            {
                // Passing through Arabic first means a left-to-right result can only come from the
                // switch resetting the direction, not from the direction being left unchanged.
                localization.SetCurrentLanguage(Language.Arabic);
                localization.SetCurrentLanguage(language);
                return (localization.AppFlowDirection, localization.GetCurrentLanguage());
            });

            Assert.Equal(8, switched.Count);
            Assert.All(switched, s => Assert.Equal((FlowDirection.LeftToRight, s.Key), s.Value));
        }

        [Fact]
        public void AFailedSwitchIsReportedAndKeepsTheSavedLanguage()
        {
            // Saves a known value, 2 for English, so the check below shows that the failed switch
            // did not overwrite it.
            LocalizationService.Current.SetCurrentLanguage(Language.English);

            // A language the app doesn't know, as a damaged preference would give.
            var output = ConsoleOutput.Of(() => LocalizationService.Current.SetCurrentLanguage((Language)99));

            Assert.Matches("Crashes.TrackError: .* SetCurrentLanguage=LocalizationService", output);
            Assert.Equal(2, Preferences.Get(Constants.CurrentLanguageKey, 0));
        }
    }
}
