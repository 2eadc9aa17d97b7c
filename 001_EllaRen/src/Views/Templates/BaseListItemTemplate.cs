/*
 * Abstract ViewCell base that gives list view item templates the same bindable
 * ParentBindingContext property as the collection view template base.
 */
using Xamarin.Forms;

namespace EllaRen.Views.Templates
{
    public abstract class BaseListItemTemplate : ViewCell
    {
        public static BindableProperty ParentBindingContextProperty { get; } =
            BindableProperty.Create(
                nameof(ParentBindingContext),
                typeof(object),
                typeof(BaseListItemTemplate),
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// This is the item source BindingContext of the list view. 
        /// </summary>
        public object ParentBindingContext
        {
            // Reads and writes go through the bindable property store, not a field, so a value
            // bound to ParentBindingContextProperty is what this getter returns.
            get => GetValue(ParentBindingContextProperty);
            set => SetValue(ParentBindingContextProperty, value);
        }
    }
}
