/*
 * Event data carrying a shift that is set once in the constructor and then read-only.
 */
using System;
using MDTWeb.Models;

namespace MDTWeb.Handlers
{
    public class ShiftChangedEventArgs : EventArgs
    {
        public ShiftChangedEventArgs(Shift shift)
        {
            Shift = shift;
        }

        public Shift Shift { get; }
    }
}
