/*
 * Builds in code one favorites row: a rounded thumbnail, the name and reader name, a view count
 * with an eye icon, the duration, and a remove icon. Texts and images bind against the row's own
 * binding context, which whoever hosts the returned grid must set to the item. Both tap commands
 * instead bind through the element named "FavPage", so they reach the page's view model. Each tap
 * passes the item itself as the command parameter.
 */
using Newtonsoft.Json;
using Evvanix.Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvanix.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritePage : ContentPage
    {
        private Grid CreateFavoriteItemView()
        {
            // Used as the binding source below, so "BindingContext.X" paths resolve against this
            // element's view model rather than the row's item.
            var favPage = this.FindByName<Element>("FavPage");

            // Star widths 0.70 : 1 : 1 : 0.4 sum to 3.1, so the thumbnail gets about 23% of the
            // width, the text and stats columns about 32% each, and the remove icon about 13%. The
            // two equal rows split the 60-unit height into 30 each.
            var grid = new Grid
            {
                HeightRequest = 60d,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(.70, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            var playTap = new TapGestureRecognizer();
            playTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.PlayVideoCommand", source: favPage));
            // The "." path binds to the whole binding context, so the command receives the item
            // rather than one of its properties.
            playTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // Attached to the grid itself, so a tap anywhere on the row raises the play command.
            grid.GestureRecognizers.Add(playTap);

            var readerImage = new Image { Aspect = Aspect.Fill };
            readerImage.SetBinding(Image.SourceProperty, new Binding("model.ReaderPicUrl"));

            var frame = new Frame
            {
                IsClippedToBounds = true,
                Padding = new Thickness(0d),
                Margin = new Thickness(5d, 0d),
                CornerRadius = 9f,
                Content = readerImage
            };
            // Column 0 across both rows, so the thumbnail fills the row's full height beside the
            // two lines of text.
            Grid.SetColumn(frame, 0);
            Grid.SetRowSpan(frame, 2);
            grid.Children.Add(frame);

            var nameLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 13d,
                FontAttributes = FontAttributes.Bold
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("model.Name"));
            Grid.SetColumn(nameLabel, 1);
            Grid.SetRow(nameLabel, 0);
            grid.Children.Add(nameLabel);

            var readerNameLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 13d,
                Opacity = 0.6,
                VerticalTextAlignment = TextAlignment.Start
            };
            readerNameLabel.SetBinding(Label.TextProperty, new Binding("model.ReaderName"));
            Grid.SetColumn(readerNameLabel, 1);
            Grid.SetRow(readerNameLabel, 1);
            grid.Children.Add(readerNameLabel);

            var viewsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // EndAndExpand pushes the count and eye icon toward the right edge of column 2.
            Grid.SetColumn(viewsLayout, 2);
            Grid.SetRow(viewsLayout, 0);

            var viewsLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 13d,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            viewsLabel.SetBinding(Label.TextProperty, new Binding("model.NumberOfViews"));
            viewsLayout.Children.Add(viewsLabel);
            viewsLayout.Children.Add(new Image { Source = "eye.png" });
            grid.Children.Add(viewsLayout);

            var durationLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 13d,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Start
            };
            // Unlike the other bindings, this path has no "model." prefix, so it reads a property
            // of the item itself.
            durationLabel.SetBinding(Label.TextProperty, new Binding("VideoDuration"));
            Grid.SetColumn(durationLabel, 2);
            Grid.SetRow(durationLabel, 1);
            grid.Children.Add(durationLabel);

            var removeImage = new Image
            {
                Source = "RemoveIcon.png",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(removeImage, 3);
            Grid.SetRowSpan(removeImage, 2);

            var removeTap = new TapGestureRecognizer();
            // Same page-sourced pattern as the play tap. This recognizer sits only on the icon,
            // and it passes the item to the removal command.
            removeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RemoveFromFavorites", source: favPage));
            removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            removeImage.GestureRecognizers.Add(removeTap);
            grid.Children.Add(removeImage);

            return grid;
        }
    }
}
