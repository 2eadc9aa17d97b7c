/*
 * Chooses the cell layout for each trip item: pending trips get the pending template, any other
 * trip model gets the accepted one, and non-trip items or a null container get none.
 */
using Xamarin.Forms;

using EllaRen.Models;

namespace EllaRen.Views.Templates.TripTemplates
{
    public class TripTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate pendingTripTemplate;
        private readonly DataTemplate acceptedTripTemplate;

        public TripTemplateSelector()
        {
            // Both templates are created once here and reused for every item.
            pendingTripTemplate = new DataTemplate(typeof(PendingTripTemplate));
            acceptedTripTemplate = new DataTemplate(typeof(AcceptedTripTemplate));
        }

        protected override DataTemplate OnSelectTemplate(object obj, BindableObject container)
        {
            if (!(obj is TripModel trip) || container == null)
            {
                return null;
            }

            if (!(trip is PendingTripModel))
            {
                return acceptedTripTemplate;
            }

            return pendingTripTemplate;
        }
    }
}
