/*
 * Builds the item template for the video list on MainScreenPage. `LoadDataTemplate` returns a
 * `DataTemplate` whose factory runs once for each displayed item and builds a new view tree every
 * time: an outer stack that handles taps, and a 250-unit card inside it. Within the card, a
 * thumbnail frame fills the upper part, a reader avatar sits over the lower edge of the thumbnail,
 * and a text area fills the bottom. Every binding resolves against the item except the tap
 * command, which is looked up on the page.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Rectangle = Xamarin.Forms.Rectangle;

namespace Evvanix.Mobile.Pages
{
    public partial class MainScreenPage : ContentPage
    {
        private DataTemplate LoadDataTemplate()
        {
            // The lambda is the template factory, so no views or gesture recognizers are shared
            // between items.
            return new DataTemplate(() =>
            {
                var videosviewTapGestureRecognizer = new TapGestureRecognizer();
                // Inside a template the `BindingContext` is the list item, so the command is bound
                // through the element named "mainPage" to reach the `PlayVideoCommand` of the
                // page's own binding context.
                videosviewTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.PlayVideoCommand", source: this.FindByName("mainPage")));
                // The "." path passes the whole item as the command parameter, so the command
                // knows which video was tapped.
                videosviewTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                var videosviewStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(10, 0),
                    GestureRecognizers =
                    {
                        videosviewTapGestureRecognizer,
                    }
                };

                // Every proportional bound below is measured against this card's 250-unit height.
                AbsoluteLayout card = new AbsoluteLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(0),
                    HeightRequest = 250
                };

                var cardFrame = new Frame()
                {
                    CornerRadius = 9,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    
                };
                // With all flags proportional, the frame spans the full width and the top 70% of
                // the card, about 175 units.
                cardFrame.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0, 0, 1, 0.7));
                cardFrame.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);

                AbsoluteLayout cardContent = new AbsoluteLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    HeightRequest = 150
                };
                
                Image thumbnailImg = new Image
                {
                    Margin = new Thickness(0),
                    Aspect = Aspect.AspectFill,
                };
                thumbnailImg.SetBinding(Image.SourceProperty, "model.ThumbnailUrl");
                // A proportional size of 1×1 makes the thumbnail fill `cardContent`, so the 1,1
                // position has no effect.
                thumbnailImg.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(1, 1, 1, 1));
                thumbnailImg.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);

                cardContent.Children.Add(thumbnailImg);

                Image cardPlayBtn = new Image
                {
                    Source = ImageSource.FromFile("Exclusion.png"),
                };
                // The play icon is centred and takes 30% of the thumbnail area's width and height.
                cardPlayBtn.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(.5, .5, .3, .3));
                cardPlayBtn.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
                cardContent.Children.Add(cardPlayBtn);

                Frame cardDurationFrame = new Frame
                {
                    BackgroundColor = Color.Black,
                    Opacity = .3,
                };

                // This places the duration badge in the top-right corner, 20% wide and 10% tall.
                // Proportional x=1 aligns the badge's right edge with the right edge of the area.
                cardDurationFrame.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(1, 0, .2, .1));
                cardDurationFrame.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
                cardDurationFrame.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
                cardDurationFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
                cardDurationFrame.SetValue(View.MarginProperty, new Thickness(0));
                EllipseGeometry cardDurationFrameClippingEllipseGeometry = new EllipseGeometry();
                
                // The clip uses the badge's own coordinates, so only the part of the badge inside
                // this 40×25 ellipse around (30,0) is drawn.
                cardDurationFrameClippingEllipseGeometry.Center = new Point(30, 0);
                cardDurationFrameClippingEllipseGeometry.RadiusX = 40;
                cardDurationFrameClippingEllipseGeometry.RadiusY = 25;
                cardDurationFrame.Clip = cardDurationFrameClippingEllipseGeometry;

                Label cardDuration = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.White,
                    FontSize = 10,
                };

                // `VideoDuration` is read from the item itself, while the other bindings go
                // through its `model` property.
                cardDuration.SetBinding(Label.TextProperty, "VideoDuration");

                cardDurationFrame.Content = cardDuration;

                cardContent.Children.Add(cardDurationFrame);

                cardFrame.Content = cardContent;

                card.Children.Add(cardFrame);

                Frame readerPicFrame = new Frame
                {
                    CornerRadius = Device.RuntimePlatform == Device.Android ? 50 : Device.RuntimePlatform == Device.iOS ? 25 : -1,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                };
                // Only the position is proportional, and -1 sizes let the frame size to its 45×45
                // image. The y position is (250−45)×0.7 = 143.5, so the avatar spans about 143.5
                // to 188.5 and crosses the 175-unit bottom edge of the thumbnail frame.
                readerPicFrame.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(.9, .7,-1,-1));
                readerPicFrame.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);

                Image readerProfilePicture = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 45,
                    WidthRequest = 45
                };

                readerProfilePicture.SetBinding(Image.SourceProperty, "model.ReaderPicUrl");

                readerPicFrame.Content = readerProfilePicture;
                // Because it is added after `cardFrame`, the avatar is drawn above the thumbnail.
                card.Children.Add(readerPicFrame);
                
                // Card Detail 

                StackLayout cardDetail = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // Proportional y=1 with height 0.3 anchors this area to the bottom 75 units of the
                // card, directly under the thumbnail frame.
                cardDetail.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(1, 1, 1, .3));
                cardDetail.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);

                Label cardTitle = new Label
                {
                    TextColor = Color.White,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                cardTitle.SetBinding(Label.TextProperty, "model.Name");
                cardDetail.Children.Add(cardTitle);

                Label cardReader = new Label
                {
                    TextColor = Color.White,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                cardReader.SetBinding(Label.TextProperty, "model.ReaderName");
                cardDetail.Children.Add(cardReader);

                card.Children.Add(cardDetail);

                videosviewStack.Children.Add(card);
                // The tap recognizer sits on this outer stack, so a tap anywhere on the card fires
                // the play command.
                return videosviewStack;
            });
        }
    }
}
