/*
 * Extends Xamarin.Forms' Entry with four bindable values, each backed by a static BindableProperty
 * named after its CLR property so XAML, styles and bindings can set it. The class itself only
 * stores these values and reads nothing back from them.
 */
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    /// <summary>
    /// Entry with a border of its own and a left text padding; the platform renderer draws them.
    /// </summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEntry), Color.Default);

        /// <summary>
        /// Width, radius and padding are plain ints that default to 0. None of them is
        /// range-checked, so a negative value is stored as given.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(CustomEntry), 0);

        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(CustomEntry), 0);

        public static readonly BindableProperty LeftPaddingProperty =
            BindableProperty.Create(nameof(LeftPadding), typeof(int), typeof(CustomEntry), 0);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public int BorderRadius
        {
            get => (int)GetValue(BorderRadiusProperty);
            set => SetValue(BorderRadiusProperty, value);
        }

        public int LeftPadding
        {
            get => (int)GetValue(LeftPaddingProperty);
            set => SetValue(LeftPaddingProperty, value);
        }
    }
}
