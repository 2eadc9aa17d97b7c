// Stands in for the Expander that Xamarin.Forms 4 had and Xamarin.Forms 5 dropped: a header and
// a content that is shown only while IsExpanded; a tap on the header toggles IsExpanded. The XAML
// uses it under the default forms namespace, so this assembly declares that namespace for itself.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms")]

namespace Xamarin.Forms
{
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), propertyChanged: OnHeaderChanged);

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), propertyChanged: OnContentChanged);

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: OnIsExpandedChanged);

        readonly TapGestureRecognizer headerTap;

        public Expander()
        {
            Spacing = 0;
            // A tap on the header is the only thing that toggles IsExpanded here. The
            // Xamarin.Forms 4 Expander also raised its Tapped event and ran its Command on that
            // tap, and this stub has neither member.
            headerTap = new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) };
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>
        /// The animations are the platform's; here the content shows and hides at once.
        /// </summary>
        public uint ExpandAnimationLength { get; set; }

        public uint CollapseAnimationLength { get; set; }

        public Easing ExpandAnimationEasing { get; set; }

        public Easing CollapseAnimationEasing { get; set; }

        static void OnHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            if (oldValue is View oldHeader)
            {
                oldHeader.GestureRecognizers.Remove(expander.headerTap);
                expander.Children.Remove(oldHeader);
            }
            if (newValue is View header)
            {
                header.GestureRecognizers.Add(expander.headerTap);
                expander.Children.Insert(0, header);
            }
        }

        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            if (oldValue is View oldContent)
            {
                expander.Children.Remove(oldContent);
            }
            if (newValue is View content)
            {
                content.IsVisible = expander.IsExpanded;
                expander.Children.Add(content);
            }
        }

        static void OnIsExpandedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            if (expander.Content != null)
            {
                expander.Content.IsVisible = (bool)newValue;
            }
        }
    }
}
