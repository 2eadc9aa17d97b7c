/*
 * A list item template for pending trips: it builds its compiled XAML layout, then adds a tap
 * recognizer to the PendingCell view.
 */
using EllaRen.Common;
using EllaRen.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.TripTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingTripTemplate : BaseListItemTemplate
    {
        public PendingTripTemplate()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates PendingCell from the XAML.
            PendingCell.View.GestureRecognizers.Add(new TapGestureRecognizer());
        }
    }
}
