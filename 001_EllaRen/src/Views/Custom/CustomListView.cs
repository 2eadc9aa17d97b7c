/*
 * ListView subclass that adds only a plain Scrollable flag, not a bindable property.
 */
using System;
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    public class CustomListView : ListView
    {
        public Boolean Scrollable { get; set; }
    }
}
