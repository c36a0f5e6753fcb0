/*
 * Sets up a page with a video list, a sourah list and a reader list, where the sourah and reader
 * rows are drawn by templates built in code. Taps on those rows run commands on the page's view
 * model, reached through QuranPageReferance, and the tapped row item is passed as the parameter.
 * The page's navigation and any preselected reader go to a new QuranPageViewModel, which becomes
 * the binding context that all these bindings resolve against.
 */
using System.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Rectangle = Xamarin.Forms.Rectangle;
using Xamarin.Forms.Xaml;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.ViewModel;

namespace Evvanix.Mobile.Pages
{
    public partial class QuranPage : ContentPage
    {
        /// <summary>
        /// Chains to the reader constructor, so all setup lives in one place.
        /// </summary>
        public QuranPage() : this(null)
        {
        }

        /// <summary>
        /// Opens the page with the given reader already chosen; null leaves the choice open.
        /// </summary>
        public QuranPage(ReaderViewModel reader)
        {
            InitializeComponent();
            lstVideos.ItemTemplate = CreateVideoItemTemplate();
                   
            QuranSourah.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout stk = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                Label name = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center

                };
                // The row colour comes from the item's SelectedTextColor, so the row is recoloured
                // when its selection changes.
                name.SetBinding(Label.TextColorProperty, new Binding("SelectedTextColor"));

                Image image = new Image
                {
                    Source = ImageSource.FromFile("checkonlight.png"),
                    HorizontalOptions = LayoutOptions.Center
                };
                image.SetBinding(Image.IsVisibleProperty, new Binding("IsSelected"));

                TapGestureRecognizer tap = new TapGestureRecognizer();
                // The binding source is the page element, not the row, so the row can reach the
                // page view model's command, while the "." parameter passes the row's own item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectSourahCommand", source: QuranPageReferance));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                stk.GestureRecognizers.Add(tap);

                name.SetBinding(Label.TextProperty, new Binding("Model.Name"));
                stk.Children.Add(name);

                stk.Children.Add(image);

                return stk;
            });

            QuranReader.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout stk = new StackLayout { Orientation = StackOrientation.Vertical };
                AbsoluteLayout abs = new AbsoluteLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                Ellipse ell = new Ellipse { Stroke = new SolidColorBrush(Color.FromHex("#FFFF9900")), StrokeThickness = 4, Fill= new SolidColorBrush(Color.White), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, WidthRequest=110, HeightRequest=110 };
                // The orange ring shows only for the selected reader and frames the picture.
                ell.SetBinding(IsVisibleProperty, new Binding("IsSelected"));
                // With the All flag these bounds are proportional, so the ring stretches over the
                // whole layout; the image gets the same bounds and is added later, so it is drawn
                // on top of the ring.
                AbsoluteLayout.SetLayoutBounds(ell, new Rectangle(1, 1, 1, 1));
                AbsoluteLayout.SetLayoutFlags(ell, AbsoluteLayoutFlags.All);                
                abs.Children.Add(ell);


                Image image = new Image
                {
                    Aspect = Aspect.AspectFill,
                    WidthRequest=90,
                    HeightRequest=90,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                image.SetBinding(Image.SourceProperty, new Binding("model.ReaderPicUrl"));

                // The clip centre (45,45) and radius 45 match the 90 by 90 size request and give a
                // round picture. If the size changes, these numbers must change with it, or the
                // picture is cut off or left square.
                image.Clip = new EllipseGeometry { Center = new Point(45, 45), RadiusX = 45, RadiusY = 45};

                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(1, 1, 1, 1));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);

                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ReaderSelectedCommand", source: QuranPageReferance));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // The tap is attached to the picture only, so tapping the reader's name does not
                // select the reader.
                image.GestureRecognizers.Add(tap);

                abs.Children.Add(image);
                stk.Children.Add(abs);


                Label name = new Label
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                name.SetBinding(Label.TextProperty, new Binding("model.ReaderName"));
                name.SetValue(Label.HorizontalOptionsProperty, LayoutOptions.Center);
                name.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);

                stk.Children.Add(name);

                return stk;
            });

            // The reader may be null, in which case the view model starts with no reader chosen.
            BindingContext = new QuranPageViewModel(Navigation, reader);
        }
    }
}
