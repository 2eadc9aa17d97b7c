/*
 * Defines the about page from compiled XAML and gives it a back-arrow icon for its custom left bar
 * item.
 */
using EllaRen.Views.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutView : ContentPage, ICustomLeftBarItem
    {
        /// <summary>
        /// Explicit implementation, so the icon is readable only through an ICustomLeftBarItem
        /// reference.
        /// </summary>
        string ICustomLeftBarItem.Icon => "arrow_back.png";

        public AboutView()
        {
            InitializeComponent();
        }
    }
}
