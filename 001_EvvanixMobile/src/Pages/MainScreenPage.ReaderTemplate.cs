/*
 * Builds the item template for a list of readers, where each item is a vertical stack with a round
 * picture above a wrapped name. Tapping an item runs a command found on the page's own binding
 * context and passes it the tapped item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace Evvanix.Mobile.Pages
{
    public partial class MainScreenPage : ContentPage
    {
        private DataTemplate CreateReaderTemplate()
        {
            // The factory runs once per rendered item, so each item gets its own layout, gesture
            // and bindings.
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(5, 0)
                };

                var tap = new TapGestureRecognizer();
                // The binding source is mainPage, so the command comes from that page's
                // BindingContext rather than from the item's.
                tap.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding(
                        path: "BindingContext.ShowReaderCommand",
                        source: mainPage));

                // Path "." binds to the item's own binding context, so the command receives the
                // item itself.
                tap.SetBinding(
                    TapGestureRecognizer.CommandParameterProperty,
                    new Binding(path: ".")); // whole element
                container.GestureRecognizers.Add(tap);

                var picture = new Image
                {
                    Aspect = Aspect.AspectFill
                };
                // Picture and name paths both go through the item's model property.
                picture.SetBinding(Image.SourceProperty, new Binding(path: "model.ReaderPicUrl"));
                if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                {
                    picture.HeightRequest = 90;
                    picture.WidthRequest = 90;
                }
                // A 45 radius centered at (45, 45) gives a circle that fills the 90 by 90 picture.
                picture.Clip = new EllipseGeometry
                {
                    Center = new Point(45, 45),
                    RadiusX = 45,
                    RadiusY = 45
                };
                container.Children.Add(picture);

                // The 80 width request sets where long names wrap onto more lines.
                var name = new Label
                {
                    FontSize = 12,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    WidthRequest = 80
                };
                name.SetBinding(Label.TextProperty, new Binding(path: "model.ReaderName"));
                container.Children.Add(name);

                return container;
            });
        }
    }
}
