// Stands in for Xamarin.Forms.PancakeView's GradientStop and GradientStopCollection: the colors
// of a PancakeView's background gradient, each at its offset from 0 to 1.
using System.Collections.ObjectModel;

namespace Xamarin.Forms.PancakeView
{
    public class GradientStop : BindableObject
    {
        public static readonly BindableProperty OffsetProperty =
            BindableProperty.Create(nameof(Offset), typeof(float), typeof(GradientStop), 0f);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(GradientStop), default(Color));

        public float Offset
        {
            get => (float)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }

    public class GradientStopCollection : ObservableCollection<GradientStop>
    {
    }
}
