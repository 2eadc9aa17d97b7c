// Stands in for Plugin.CurrentActivity: the activity currently in front, as the Android head's
// lifecycle callbacks keep it; the host sets it.
using Android.App;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        sealed class CurrentActivityImplementation : ICurrentActivity
        {
            public Activity Activity { get; set; }
        }

        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }
}
