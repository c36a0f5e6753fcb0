/*
 * Builds the data template for one row of the video list. Each row is a grid of three columns and
 * two rows: the reader's picture in a rounded frame spans both rows, the title sits over the
 * reader's name, and the view count with an eye icon sits over the duration. The labels bind to
 * paths on the item, while a tap on the row runs the page's PlayVideoCommand with the item as its
 * parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvanix.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuranPage : ContentPage
    {
        /// <summary>
        /// The factory lambda runs each time the list needs a new row view, so every row gets its
        /// own controls and its own gesture recognizer.
        /// </summary>
        private DataTemplate CreateVideoItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Star widths .70:1:1 give the picture 0.70/2.70, about 26% of the width, and each
                // text column about 37%; with a padding of 5 on each side, the height of 60 leaves
                // 50, split into two rows of 25.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(.70, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                    },
                    Padding = new Thickness(5),
                    HeightRequest = 60
                };

                var tap = new TapGestureRecognizer();
                // Inside a row the binding context is the item, so the command is read from the
                // BindingContext of QuranPageReferance, which this binding names as its source.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.PlayVideoCommand", source: QuranPageReferance));
                // The path "." binds the item itself, so the command receives the row's whole view
                // model.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tap);

                var readerImage = new Image { Aspect = Aspect.Fill };
                readerImage.SetBinding(Image.SourceProperty, "model.ReaderPicUrl");

                // Clipping to bounds with radius 9 and no padding makes the filled image take the
                // frame's rounded corners.
                var imageFrame = new Frame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(5, 0),
                    CornerRadius = 9,
                    Content = readerImage
                };
                Grid.SetColumn(imageFrame, 0);
                Grid.SetRowSpan(imageFrame, 2);
                grid.Children.Add(imageFrame);

                var nameLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold
                };
                nameLabel.SetBinding(Label.TextProperty, "model.Name");
                Grid.SetColumn(nameLabel, 1);
                Grid.SetRow(nameLabel, 0);
                grid.Children.Add(nameLabel);

                var readerNameLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 13,
                    Opacity = 0.6
                };
                readerNameLabel.SetBinding(Label.TextProperty, "model.ReaderName");
                Grid.SetColumn(readerNameLabel, 1);
                Grid.SetRow(readerNameLabel, 1);
                grid.Children.Add(readerNameLabel);

                // EndAndExpand pushes the count and icon to the right edge of the last column,
                // where the duration below is also placed.
                var viewsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetColumn(viewsLayout, 2);
                Grid.SetRow(viewsLayout, 0);

                var viewsLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };
                viewsLabel.SetBinding(Label.TextProperty, "model.NumberOfViews");
                viewsLayout.Children.Add(viewsLabel);
                viewsLayout.Children.Add(new Image { Source = ImageSource.FromFile("eye.png") });
                grid.Children.Add(viewsLayout);

                var durationLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // This path has no model. prefix, so VideoDuration is read from the item itself,
                // not from its model.
                durationLabel.SetBinding(Label.TextProperty, "VideoDuration");
                Grid.SetColumn(durationLabel, 2);
                Grid.SetRow(durationLabel, 1);
                grid.Children.Add(durationLabel);

                return grid;
            });
        }
    }
}
