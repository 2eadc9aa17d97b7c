/*
 * Turns a named event of the view it is attached to into a command call, hooking the event through
 * reflection on attach and unhooking it on detach. The behavior copies the view's BindingContext
 * and follows its changes, so its own bindable properties bind against the same data as the view.
 * When the event fires, OnEvent picks one parameter, asks CanExecute with it and only then
 * executes.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace EllaRen.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named by EventName. The parameter is
    /// CommandParameter when set, else the event args passed through Converter, else the event
    /// args themselves.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        public static readonly BindableProperty ConverterProperty =
            BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        /// <summary>
        /// Set while attached, so OnBindingContextChanged can read the view's current context.
        /// </summary>
        private View associatedObject;
        private EventInfo eventInfo;
        /// <summary>
        /// Kept so detaching removes exactly the delegate instance that attaching added.
        /// </summary>
        private Delegate eventHandler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public IValueConverter Converter
        {
            get => (IValueConverter)GetValue(ConverterProperty);
            set => SetValue(ConverterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // A behavior is not in the visual tree, so it takes the view's binding context for
            // its own bindings.
            associatedObject = bindable;
            BindingContext = bindable.BindingContext;
            // Following later context changes keeps Command and CommandParameter bindings pointed
            // at the view's current data, not the context it had when attached.
            bindable.BindingContextChanged += OnBindingContextChanged;

            // EventName must name a public event of the view's runtime type and be set before
            // attaching, because the lookup happens only once, here.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            MethodInfo onEvent = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            // OnEvent's (object, object) signature lets it bind to the event's own handler type
            // whenever that type's parameters are reference types.
            eventHandler = onEvent.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, eventHandler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Uses the event info and delegate stored on attach, so the same behavior instance
            // must be the one attached to this view.
            eventInfo.RemoveEventHandler(bindable, eventHandler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = associatedObject.BindingContext;
        }

        private void OnEvent(object sender, object eventArgs)
        {
            if (Command == null)
            {
                return;
            }

            object parameter;
            // A set CommandParameter wins even when a Converter is also present; only a null one
            // falls through.
            if (CommandParameter != null)
            {
                parameter = CommandParameter;
            }
            else if (Converter != null)
            {
                // The converter receives the raw event args, with no converter parameter and no
                // culture.
                parameter = Converter.Convert(eventArgs, typeof(object), null, null);
            }
            else
            {
                parameter = eventArgs;
            }

            // The same parameter goes to CanExecute and Execute, so a command refusing it runs
            // nothing.
            if (Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
