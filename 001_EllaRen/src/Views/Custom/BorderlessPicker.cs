/*
 * Picker that re-measures itself whenever the selected index changes, so its size can follow the
 * newly shown item.
 */
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    public class BorderlessPicker : Picker
    {
        protected override void OnPropertyChanged(string propertyName = null)
        {
            if (propertyName == SelectedIndexProperty.PropertyName)
            {
                this.InvalidateMeasure();
            }
            base.OnPropertyChanged(propertyName);
        }
    }
}
