/*
 * Loads the available languages once, synchronously, from the web API into a bindable list, and
 * lets the user switch the app language. Selection is tracked by each LanguageViewModel's
 * IsSelected flag. LoadLanguageSelectedCommand only records the current language, while
 * LanguageSelectedCommand also applies it through LocalizationService and rebuilds the visible
 * page. ShowLanguageCommand toggles the picker's visibility.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Evvanix.Mobile.Enums;
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Services;
using static Evvanix.Mobile.Enums.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Evvanix.Mobile.ViewModel
{
    public class LanguagesViewModel : NotifiedObject
    {
        private WebAPIService _wepApi;
        private bool _IsLanguagesVisable;
        /// <summary>
        /// Holds the entry picked by LanguageSelectedCommand before it is copied into
        /// CurrentSelectedLanguage.
        /// </summary>
        private LanguageViewModel tempCurrentSelectedLanguage;

        public bool IsLanguagesVisable
        {
            get { return _IsLanguagesVisable; }
            set { _IsLanguagesVisable = value; this.OnPropertyChanged("IsLanguagesVisable"); }
        }


        private ObservableCollection<LanguageViewModel> _Languages;

        public ObservableCollection<LanguageViewModel> Languages
        {
            get { return _Languages; }
            set { _Languages = value; OnPropertyChanged("Languages"); }
        }

        private LanguageViewModel _CurrentSelectedLanguage;

        public LanguageViewModel CurrentSelectedLanguage
        {
            get { return _CurrentSelectedLanguage; }
            set { _CurrentSelectedLanguage = value; OnPropertyChanged("CurrentSelectedLanguage"); }
        }

        public LanguagesViewModel()
        {
            _wepApi = new Services.WebAPIService();
            Languages = new ObservableCollection<LanguageViewModel>();

            var langs = _wepApi.GetLanguages();

            // A null or empty result leaves Languages empty, and the selection commands then find
            // nothing to mark.
            if (langs != null && langs.Count > 0)
            {

                langs.ForEach(l =>
                {
                    Languages.Add(new LanguageViewModel(l));
                });

            }

            ShowLanguageCommand = new Command(() =>
            {
                IsLanguagesVisable = !IsLanguagesVisable;
            });

            LanguageSelectedCommand = new Command<Language>((lang) =>
            {
                // Sets IsSelected true only on entries whose LangEnum equals the chosen value and
                // false on all others, so the first matching entry becomes the pick.
                Languages.ForEach(l =>
                {
                    l.IsSelected = l.Model.LangEnum == lang;
                });

                tempCurrentSelectedLanguage = Languages.Where(ln => ln.IsSelected).FirstOrDefault();

                // The change is applied only once a current language has already been recorded,
                // for instance by LoadLanguageSelectedCommand. Before that, the flags are updated
                // but the language and page stay as they are.
                if (CurrentSelectedLanguage != null)
                {
                    LocalizationService.Current.SetCurrentLanguage(tempCurrentSelectedLanguage.Model.LangEnum, true);
                    IsLanguagesVisable = false;
                    CurrentSelectedLanguage = tempCurrentSelectedLanguage;

                    // Rebuilds the visible page from its type so its text is created again in the
                    // new language, which needs a public parameterless constructor on that page
                    // type. Inside a NavigationPage, the top page is recreated in a new
                    // NavigationPage, so any back stack is dropped.
                    var mainPageType = Xamarin.Forms.Application.Current.MainPage.GetType();
                    if (mainPageType == typeof(NavigationPage))
                    {
                        mainPageType = ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage.GetType();
                        Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage((Page)Activator.CreateInstance(mainPageType));
                        return;
                    }

                    Xamarin.Forms.Application.Current.MainPage = (Page)Activator.CreateInstance(mainPageType);
                }
            });

            // Marks and records the language without calling the localization service or
            // rebuilding the page.
            LoadLanguageSelectedCommand = new Command<Language>((lang) =>
            {
                Languages.ForEach(l =>
                {
                    l.IsSelected = l.Model.LangEnum == lang;
                });

                CurrentSelectedLanguage = Languages.Where(ln => ln.IsSelected).FirstOrDefault();

            });

            ConfirmLanguageCommand = new Command(() =>
            {
                
            });
        }

        public ICommand ShowLanguageCommand { get; set; }
        public ICommand LanguageSelectedCommand { get; set; }
        public ICommand LoadLanguageSelectedCommand { get; set; }
        public ICommand ConfirmLanguageCommand { get; set; }
    }

    public class LanguageViewModel : NotifiedObject
    {
        private bool _IsSelected;

        public LanguageModel Model { get; set; }
        public LanguageViewModel(LanguageModel lang)
        {
            this.Model = lang;
        }

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                _IsSelected = value; OnPropertyChanged("IsSelected");
            }
        }

    }
}
