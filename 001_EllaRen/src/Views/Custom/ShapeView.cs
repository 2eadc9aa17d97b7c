using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    /// <summary>
    /// ContentView drawn as a shape of ShapeType filled with Color, behind its content; the
    /// platform renderer draws the shape.
    /// </summary>
    public class ShapeView : ContentView
    {
        public static readonly BindableProperty ShapeTypeProperty =
            BindableProperty.Create(nameof(ShapeType), typeof(ShapeType), typeof(ShapeView), ShapeType.Box);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(ShapeView), Color.Default);

        public ShapeType ShapeType
        {
            get => (ShapeType)GetValue(ShapeTypeProperty);
            set => SetValue(ShapeTypeProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}
