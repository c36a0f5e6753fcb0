/*
 * Builds the favorites screen in code. A header shows the current language and logo, above a title
 * and a one-column list of the shared favorites. A language-picker popup and a bottom tab bar are
 * overlaid in one AbsoluteLayout. Header and popup elements take Constants.LangsViewModel as their
 * BindingContext, while the tab items inherit the page's FavoritePageViewModel. Taps bind to
 * command paths resolved against those contexts.
 */
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Ellipse = Xamarin.Forms.Shapes.Ellipse;
using EllipseGeometry = Xamarin.Forms.Shapes.EllipseGeometry;

namespace Evvanix.Mobile.Pages
{
    public partial class FavoritePage : ContentPage
    {
        private FavoritePage FavPage;
        private AbsoluteLayout allView;
        private CollectionView lstSourah;
        private Frame frmLanguages;

        public FavoritePage()
        {
            // Wraps the current favorites in a new ObservableCollection before the view is built,
            // because the list captures whatever instance Constants.Favorites holds when
            // InitializeComponent runs.
            Constants.Favorites = new System.Collections.ObjectModel.ObservableCollection<VideoViewModel>(Constants.Favorites);
            InitializeComponent();

            // Set after the tree is built. The tab bar has no context of its own, so
            // "MainPageCommand" and "GoQuranPageCommand" resolve on this view model.
            BindingContext = new FavoritePageViewModel(Navigation);
        }

        /// <summary>
        /// allView draws mainContent, then frmLanguages, then tabFrame, so later children cover
        /// earlier ones. With proportional bounds anchored at (1,1), the popup fills the bottom 80%
        /// and the tab bar the bottom 9%.
        /// </summary>
        private void InitializeComponent()
        {
            FavPage = this;
            BackgroundColor = Color.FromHex("#036177");
            NavigationPage.SetHasNavigationBar(this, false);
            if (Device.RuntimePlatform == Device.iOS)
                Padding = new Thickness(0, 40, 0, 0);

            // Header: current language and logo
            var languageButton = new Frame
            {
                BindingContext = Constants.LangsViewModel,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.FromHex("#DE974E"),
                CornerRadius = 17,
                IsClippedToBounds = true,
                Padding = new Thickness(2)
            };
            languageButton.GestureRecognizers.Add(CreateTap("ShowLanguageCommand"));

            var languageImage = new Image { HeightRequest = 23, WidthRequest = 23 };
            languageImage.SetBinding(Image.SourceProperty, "CurrentSelectedLanguage.Model.Image");

            var languageName = new Label
            {
                TextColor = Color.FromHex("#DE974E"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            languageName.SetBinding(Label.TextProperty, "CurrentSelectedLanguage.Model.Name");

            languageButton.Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { languageImage, languageName }
            };

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    languageButton,
                    new Image { Source = "Evvanix.png", HorizontalOptions = LayoutOptions.EndAndExpand, HeightRequest = 30 }
                }
            };

            var title = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 10),
                Children =
                {
                    new Label { Text = MainResource.lblFavorite, FontSize = 25, TextColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand },
                    new Image { Source = "TitleTELRIVAN.png", HorizontalOptions = LayoutOptions.EndAndExpand }
                }
            };

            // Favorites list
            lstSourah = new CollectionView
            {
                ItemsSource = Constants.Favorites,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    Span = 1,
                    HorizontalItemSpacing = 0,
                    VerticalItemSpacing = 20
                },
                ItemTemplate = new DataTemplate(CreateFavoriteItemView)
            };

            var mainContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 0),
                Children = { header, title, lstSourah }
            };
            AbsoluteLayout.SetLayoutFlags(mainContent, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainContent, new Rectangle(1, 1, 1, 1));

            // Language selection popup
            frmLanguages = new Frame
            {
                CornerRadius = 9,
                BindingContext = Constants.LangsViewModel,
                BackgroundColor = Color.White,
                BorderColor = Color.FromHex("#00000029")
            };
            frmLanguages.SetBinding(VisualElement.IsVisibleProperty, "IsLanguagesVisable");
            AbsoluteLayout.SetLayoutFlags(frmLanguages, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(frmLanguages, new Rectangle(1, 1, 1, 0.8));

            var closeLabel = new Label
            {
                Text = "X",
                TextColor = Color.FromHex("#004251"),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            closeLabel.GestureRecognizers.Add(CreateTap("ShowLanguageCommand"));

            var popupHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                Children =
                {
                    new Label
                    {
                        Text = MainResource.lblLanguage,
                        TextColor = Color.FromHex("#004251"),
                        FontSize = 20,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                    closeLabel
                }
            };

            var languagesGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            for (int i = 0; i < 3; i++)
            {
                languagesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                languagesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }
            for (int index = 0; index < 9; index++)
                languagesGrid.Children.Add(CreateLanguageCell(index), index % 3, index / 3);

            frmLanguages.Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    popupHeader,
                    languagesGrid,
                    new StackLayout { HeightRequest = 50, HorizontalOptions = LayoutOptions.FillAndExpand }
                }
            };

            // Bottom tab bar
            var tabBar = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            for (int i = 0; i < 3; i++)
                tabBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            tabBar.Children.Add(CreateTabItem(0, "Home_inactive.png", MainResource.lblHome, Color.FromHex("#004251"), "MainPageCommand"));
            tabBar.Children.Add(CreateTabItem(1, "Quran_inactive.png", MainResource.lblQuraan, Color.FromHex("#8F8F8F"), "GoQuranPageCommand"));
            tabBar.Children.Add(CreateTabItem(2, "Favorite_active.png", MainResource.lblFavorite, Color.FromHex("#8F8F8F"), null));

            var tabFrame = new Frame
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Content = tabBar
            };
            AbsoluteLayout.SetLayoutFlags(tabFrame, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(tabFrame, new Rectangle(1, 1, 1, 0.09));

            allView = new AbsoluteLayout
            {
                BackgroundColor = Color.FromHex("#036177"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { mainContent, frmLanguages, tabFrame }
            };

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("FavPage", this);
            nameScope.RegisterName("allView", allView);
            nameScope.RegisterName("lstSourah", lstSourah);
            nameScope.RegisterName("frmLanguages", frmLanguages);

            Content = allView;
        }

        /// <summary>
        /// Binds every part of the cell through an indexed path, so index 4 yields
        /// "Languages[4].Model.Name" and sits in grid column 4 % 3 = 1, row 4 / 3 = 1.
        /// </summary>
        private View CreateLanguageCell(int index)
        {
            string language = "Languages[" + index + "]";

            var selection = new Ellipse
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 100,
                HeightRequest = 100,
                Stroke = new SolidColorBrush(Color.FromHex("#FFFF9900")),
                StrokeThickness = 4,
                Fill = new SolidColorBrush(Color.White)
            };
            // The orange ring behind the flag is visible only while that language's IsSelected is
            // true.
            selection.SetBinding(VisualElement.IsVisibleProperty, language + ".IsSelected");
            AbsoluteLayout.SetLayoutBounds(selection, new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(selection, AbsoluteLayoutFlags.All);

            // A 45-radius ellipse centred at (45, 45) crops the 90x90 flag to a circle inside the
            // 100x100 ring.
            var flag = new Image
            {
                Aspect = Aspect.AspectFit,
                WidthRequest = 90,
                HeightRequest = 90,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Clip = new EllipseGeometry { Center = new Point(45, 45), RadiusX = 45, RadiusY = 45 }
            };
            flag.SetBinding(Image.SourceProperty, language + ".Model.Image");
            AbsoluteLayout.SetLayoutBounds(flag, new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(flag, AbsoluteLayoutFlags.All);

            var tap = new TapGestureRecognizer();
            // The command is read through frmLanguages' BindingContext, and the tapped language's
            // LangEnum is passed as its parameter.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LanguageSelectedCommand", source: frmLanguages));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, language + ".Model.LangEnum");
            flag.GestureRecognizers.Add(tap);

            var name = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            name.SetBinding(Label.TextProperty, language + ".Model.Name");

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0,
                Children =
                {
                    new AbsoluteLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children = { selection, flag }
                    },
                    name
                }
            };
        }

        /// <summary>
        /// A null commandPath adds no tap, which is used for the Favorites tab itself.
        /// </summary>
        private static StackLayout CreateTabItem(int column, string icon, string text, Color textColor, string commandPath)
        {
            var item = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(item, column);
            if (commandPath != null)
                item.GestureRecognizers.Add(CreateTap(commandPath));

            item.Children.Add(new Image { Source = icon, VerticalOptions = LayoutOptions.Center });
            item.Children.Add(new Label
            {
                Text = text,
                TextColor = textColor,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Start
            });
            return item;
        }

        /// <summary>
        /// The path is relative, so the command comes from the BindingContext of whatever element
        /// the recognizer is attached to.
        /// </summary>
        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }
    }
}
