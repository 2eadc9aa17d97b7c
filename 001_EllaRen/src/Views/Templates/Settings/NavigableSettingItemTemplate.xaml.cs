/*
 * A Xamarin.Forms list cell whose layout comes from its XAML, loaded by InitializeComponent in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using EllaRen.Models;

namespace EllaRen.Views.Templates.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigableSettingItemTemplate : ViewCell
    {
        public NavigableSettingItemTemplate ()
        {
            InitializeComponent();
        }
    }
}
