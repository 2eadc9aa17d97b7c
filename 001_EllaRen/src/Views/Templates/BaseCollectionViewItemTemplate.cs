/*
 * Abstract ContentView base that gives collection view item templates a bindable
 * ParentBindingContext property, so a value besides the template's own BindingContext can be bound
 * onto it.
 */
using Xamarin.Forms;

namespace EllaRen.Views.Templates
{
    public abstract class BaseCollectionViewItemTemplate : ContentView
    {
        /// <summary>
        /// Defaults to one-way binding: a bound source flows into the template, but values set here
        /// are not pushed back.
        /// </summary>
        public static BindableProperty ParentBindingContextProperty { get; } =
            BindableProperty.Create(
                nameof(ParentBindingContext),
                typeof(object),
                typeof(BaseCollectionViewItemTemplate),
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// This is the item source BindingContext of the collection view. 
        /// </summary>
        public object ParentBindingContext
        {
            get => GetValue(ParentBindingContextProperty);
            set => SetValue(ParentBindingContextProperty, value);
        }
    }
}
