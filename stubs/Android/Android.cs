// Stands in for the Android device API (Mono.Android) that 002_EllaRenDroid calls: the current
// activity's context and window, the soft-input mode kept on the window, the input method
// manager that hides the keyboard, and the resource id update of Resource.Designer.cs. Only the
// members 002 calls, plus what the host reads back.
namespace Android.OS
{
    /// <summary>A window token; only its identity matters.</summary>
    public interface IBinder { }
}

namespace Android.Content
{
    public class Context
    {
        static readonly Context Application = new Context();

        /// <summary>The one application context of the process.</summary>
        public Context ApplicationContext => Application;
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();
    }
}

namespace Android.Views
{
    /// <summary>Values of Android's WindowManager.LayoutParams SOFT_INPUT_ADJUST_* flags.</summary>
    public enum SoftInput
    {
        AdjustResize = 0x10,
        AdjustPan = 0x20
    }

    public class WindowManagerLayoutParams
    {
        public SoftInput SoftInputMode { get; set; }
    }

    public class View
    {
        sealed class WindowTokenBinder : Android.OS.IBinder { }

        public Android.OS.IBinder WindowToken { get; } = new WindowTokenBinder();
    }

    public class Window
    {
        public View DecorView { get; } = new View();

        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        /// <summary>Keeps the mode on the window's attributes, as the window manager does.</summary>
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
    }
}

namespace Android.Views.InputMethods
{
    [System.Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    /// <summary>The process's input method manager; it records each hide request.</summary>
    public class InputMethodManager
    {
        static readonly InputMethodManager Instance = new InputMethodManager();

        public int HideCount { get; private set; }

        public Android.OS.IBinder LastHiddenWindowToken { get; private set; }

        public HideSoftInputFlags LastHideFlags { get; private set; }

        public static InputMethodManager FromContext(Android.Content.Context context) => context == null ? null : Instance;

        /// <summary>Returns false for a null token (no window to hide the keyboard of).</summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            if (windowToken == null) return false;
            HideCount++;
            LastHiddenWindowToken = windowToken;
            LastHideFlags = flags;
            return true;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Without an Android build there are no generated resource ids to update.</summary>
        public static void UpdateIdValues() { }
    }
}
