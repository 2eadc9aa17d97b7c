// Stands in for Xamarin.Forms.DebugRainbows' DebugRainbow: the ShowColors attached property that
// paints each view in its own color to debug a layout. The app only turns it off, so with the
// default (false) nothing is painted.
namespace Xamarin.Forms.DebugRainbows
{
    public static class DebugRainbow
    {
        public static readonly BindableProperty ShowColorsProperty =
            BindableProperty.CreateAttached("ShowColors", typeof(bool), typeof(DebugRainbow), false);

        public static bool GetShowColors(BindableObject bindable)
        {
            return (bool)bindable.GetValue(ShowColorsProperty);
        }

        public static void SetShowColors(BindableObject bindable, bool value)
        {
            bindable.SetValue(ShowColorsProperty, value);
        }
    }
}
