/*
 * Image button that flips a bindable IsToggled flag on each click. On every change, it raises
 * Toggled and moves to the "ToggledOn" or "ToggledOff" visual state.
 */
using System;
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    public class ImageToggleButton : ImageButton
    {
        public ImageToggleButton()
        {
            // The click handler only sets IsToggled; the event and the state change both come from
            // the property-changed callback.
            Clicked += (sender, args) => IsToggled = !IsToggled;
        }

        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create(
                nameof(IsToggled),
                typeof(bool),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnIsToggledChanged,
                declaringType: typeof(ImageToggleButton),
                defaultValue: false);

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }

        /// <summary>
        /// Whenever the parent is set, the visual state follows the current IsToggled value.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Needed because the property-changed callback does not run for the default false
            // value, so without this step the initial state would never be applied.
            VisualStateManager.GoToState(this, IsToggled ? "ToggledOn" : "ToggledOff");
        }

        public event EventHandler<ToggledEventArgs> Toggled;

        private static void OnIsToggledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ImageToggleButton)bindable;
            var toggled = (bool)newValue;
            view.Toggled?.Invoke(view, new ToggledEventArgs(toggled));
            VisualStateManager.GoToState(view, toggled ? "ToggledOn" : "ToggledOff");
        }
    }
}
