/*
 * TableView with a bindable separator color that defaults to white; this class only stores the
 * value for whatever reads it.
 */
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    public class CustomTableView : TableView
    {
        public static BindableProperty SeparatorColorProperty { get; } = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(CustomTableView), Color.White);

        public Color SeparatorColor
        {
            get => (Color)GetValue(SeparatorColorProperty);
            set => SetValue(SeparatorColorProperty, value);
        }
    }
}
