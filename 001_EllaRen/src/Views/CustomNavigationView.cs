using Xamarin.Forms;

namespace EllaRen.Views
{
    /// <summary>
    /// The navigation page the app shows its pages in, as MainPage and as the main page's Detail.
    /// </summary>
    public class CustomNavigationView : NavigationPage
    {
        public CustomNavigationView(Page root) : base(root)
        {
        }
    }
}
