/*
 * Button subclass that declares no members of its own.
 */
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    public class CustomButton : Button
    {
    }
}
