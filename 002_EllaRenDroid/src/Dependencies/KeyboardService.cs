/*
 * Controls the Android soft keyboard through whichever activity is current. One method hides the
 * keyboard using the window token of that activity's decor view. The other sets whether the window
 * pans or resizes when the keyboard opens. Both return without acting when no activity is
 * available.
 */
using Android.Content;
using Android.Views;
using EllaRen.Services.Keyboard;
using Plugin.CurrentActivity;

namespace EllaRen.Droid.Dependencies
{
    public class KeyboardService : IKeyboardService
    {
        public void HideKeyboard()
        {
            var context = CrossCurrentActivity.Current?.Activity?.ApplicationContext;
            if (context == null) return;
            var inputMethodManager = Android.Views.InputMethods.InputMethodManager.FromContext(context);
            // NotAlways still hides a keyboard the user opened. It leaves open one that was shown
            // with the forced flag.
            inputMethodManager?.HideSoftInputFromWindow(
                CrossCurrentActivity.Current.Activity.Window?.DecorView.WindowToken,
                Android.Views.InputMethods.HideSoftInputFlags.NotAlways);
        }

        public void SetKeyboardMode(KeyboardMode mode = KeyboardMode.AdjustPan)
        {
            SoftInput inputMode;
            switch (mode)
            {
                case KeyboardMode.AdjustPan:
                    inputMode = SoftInput.AdjustPan;
                    break;
                case KeyboardMode.AdjustResize:
                    inputMode = SoftInput.AdjustResize;
                    break;
                // Any unrecognized mode value falls back to panning.
                default:
                    inputMode = SoftInput.AdjustPan;
                    break;
            }
            CrossCurrentActivity.Current?.Activity?.Window?.SetSoftInputMode(inputMode);
        }
    }
}
