/*
 * Base class for view models that raises PropertyChanged only when a setter actually changes its
 * backing field. Setters pass the field by reference. The helpers compare the values, assign the
 * new one, and raise the event with the caller's member name. One variant can also raise the event
 * for extra, dependent property names.
 */
using System;

namespace MDTWeb {
    public class Bindable : System.ComponentModel.INotifyPropertyChanged {
        public event System.ComponentModel.PropertyChangedEventHandler
            PropertyChanged;
        protected void
            NotifyPropertyChanged([System.Runtime.CompilerServices
            .CallerMemberName] String propertyName = "") {
                // With no subscribers the event is null, so nothing is raised.
                if (PropertyChanged != null) {
                    PropertyChanged(this, new System.ComponentModel
                        .PropertyChangedEventArgs(propertyName));
                }
            }
        protected bool SetPropertyAndNotifyChanged<T>(ref T property
            , T value
            , [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) {
            // object.Equals handles null on either side; an equal value leaves the field
            // untouched, raises nothing and returns false.
            if (object.Equals(property, value)) {
                return false;
            }
            property = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }
        protected bool SetPropertyAndNotifyChangedProperties<T>(ref T property
            , T value
            , [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null
            , params string[] additionalPropertiesToNotify) {
            bool changed = this.SetPropertyAndNotifyChanged(ref property
                    , value
                    , propertyName);
            // The extra names are raised only after a real change, following the event for the
            // property itself.
            if (changed && null != additionalPropertiesToNotify) {
                foreach (var prop in additionalPropertiesToNotify) {
                    NotifyPropertyChanged(prop);
                }
                return true;
            }

            return changed;
        } 
    }
}
