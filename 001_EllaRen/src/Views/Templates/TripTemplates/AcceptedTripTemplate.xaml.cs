/*
 * Code-behind for a list item template whose layout is defined in XAML and compiled at build time.
 */
using EllaRen.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.TripTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcceptedTripTemplate : BaseListItemTemplate
    {
        public AcceptedTripTemplate()
        {
            // Builds the XAML-declared layout; without this call the template would show no
            // content.
            InitializeComponent();
        }
    }
}
