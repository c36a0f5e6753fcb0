/*
 * Holds the app's single LocalizationService, which keeps the active culture and text direction as
 * bindable properties and stores the chosen language in Preferences. SetCurrentLanguage builds a
 * culture from the language's description and applies it to this service and to the MainResource
 * strings. It then picks the flow direction and stores the language number last.
 * GetCurrentLanguage reads the live culture first and falls back to the stored number when no
 * culture has been set. Every set of either property raises PropertyChanged, even when the value
 * is unchanged.
 */
using Evvanix.Mobile.Enums;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Resx;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;

namespace Evvanix.Mobile.Services
{
    public class LocalizationService : NotifiedObject
    {
        /// <summary>
        /// Lazy creates the instance on the first read of Current, and the private constructor
        /// leaves Current as the only way to get one.
        /// </summary>
        private static readonly Lazy<LocalizationService> Lazy = new Lazy<LocalizationService>(() =>
        {
            return new LocalizationService();
        });

        private LocalizationService() { }

        public static LocalizationService Current => Lazy.Value;

        private CultureInfo _cultureInfo;
        public CultureInfo CultureInfo
        {
            get => _cultureInfo;
            set
            {
                _cultureInfo = value;
                OnPropertyChanged(nameof(CultureInfo));
            }
        }

        private FlowDirection _appFlowDirection;
        public FlowDirection AppFlowDirection
        {
            get => _appFlowDirection;
            set
            {
                _appFlowDirection = value;
                OnPropertyChanged(nameof(AppFlowDirection));
            }
        }
        public Enums.Enums.Language GetCurrentLanguage()
        {
            var ci = LocalizationService.Current.CultureInfo;
            if (ci != null)
            {
                // Picks the first language, in the order Enum.GetValues returns them, whose
                // description appears inside the lowercased culture name; if none matches,
                // FirstOrDefault yields the enum's zero value.
                return Enum.GetValues(typeof(Enums.Enums.Language)).OfType<Enums.Enums.Language>().Where(x => ci.ToString().ToLower().Contains(x.GetDescription())).FirstOrDefault();
            }
            // Falls back to the stored number, or to 1 when nothing has been stored; the cast
            // accepts any stored integer.
            return (Enums.Enums.Language)Preferences.Get(Constants.CurrentLanguageKey, 1);
        }
        /// <summary>
        /// The body has no await, so it runs to the end before the call returns. If the description
        /// is not a known culture name, the CultureInfo constructor throws and the error is sent to
        /// App Center; the direction and the preference then stay unchanged.
        /// </summary>
        public async void SetCurrentLanguage(Enums.Enums.Language language, bool isRefreshing = true)
        {
            try
            {
                var culture = new CultureInfo(language.GetDescription());
                LocalizationService.Current.CultureInfo = culture;
                MainResource.Culture = culture;
                // Only Arabic is right-to-left; every other language is left-to-right.
                switch (language)
                {
                    case Enums.Enums.Language.Arabic:
                        LocalizationService.Current.AppFlowDirection = FlowDirection.RightToLeft;
                        break;
                    case Enums.Enums.Language.English:
                    case Enums.Enums.Language.Español:
                    case Enums.Enums.Language.Portuguese:
                    case Enums.Enums.Language.Indonesian:
                    case Enums.Enums.Language.Turkish:
                    case Enums.Enums.Language.Filipino:
                    case Enums.Enums.Language.German:
                    case Enums.Enums.Language.Sweden:
                    default:
                        LocalizationService.Current.AppFlowDirection = FlowDirection.LeftToRight;
                        break;
                }
                // Saved after the culture is applied, so a language whose culture could not be
                // built is never stored.
                Preferences.Set(Constants.CurrentLanguageKey, (int)language);
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>();
                properties.Add("SetCurrentLanguage", "LocalizationService");
                Crashes.TrackError(ex, properties);
            }
        }
    }
}
