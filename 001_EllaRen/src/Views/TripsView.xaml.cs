/*
 * Code-behind for a XAML-compiled page whose constructor only loads its markup.
 */
using EllaRen.Models;
using EllaRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripsView : BaseContentPage
    {
        public TripsView()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
