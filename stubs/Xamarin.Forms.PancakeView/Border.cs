// Stands in for Xamarin.Forms.PancakeView's Border and BorderMarkup: the border a PancakeView
// draws, and the markup extension that writes one in XAML.
using System;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    public class Border
    {
        public Color Color { get; set; }

        public int Thickness { get; set; }
    }

    public class BorderMarkup : IMarkupExtension<Border>
    {
        public Color Color { get; set; }

        public int Thickness { get; set; }

        public Border ProvideValue(IServiceProvider serviceProvider)
        {
            return new Border { Color = Color, Thickness = Thickness };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
