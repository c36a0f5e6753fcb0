/*
 * Code-behind for the page that only loads its XAML.
 */
namespace Evvanix.Mobile
{
    public partial class MainPage : Xamarin.Forms.ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }

}
