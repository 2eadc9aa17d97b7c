// Stands in for Xamarin.Essentials' MainThread: the host names its main (UI) thread with
// SetMainThread; IsMainThread tells whether the caller runs on it.
using System.Threading;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        private static Thread mainThread;

        /// <summary>
        /// Called by the host on the thread that runs its dispatcher loop.
        /// </summary>
        public static void SetMainThread()
        {
            mainThread = Thread.CurrentThread;
        }

        public static bool IsMainThread => mainThread != null && Thread.CurrentThread == mainThread;
    }
}
