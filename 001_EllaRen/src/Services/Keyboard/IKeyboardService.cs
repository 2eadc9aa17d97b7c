/*
 * Declares hiding the soft keyboard and choosing whether it pans or resizes the view, panning by
 * default.
 */
namespace EllaRen.Services.Keyboard
{
    public enum KeyboardMode
    {
        AdjustPan,
        AdjustResize 
    }

    public interface IKeyboardService
    {
        void HideKeyboard();

        void SetKeyboardMode(KeyboardMode mode = KeyboardMode.AdjustPan);
    }
}
