/*
 * Declares platform access: the runtime platform name, a timer driven by a bool-returning
 * callback, and main-thread dispatch. It also exposes internet access both as a current check and
 * as a change event.
 */
using System;

namespace EllaRen.Services.Device
{
    public delegate void ConnectionChangedEvent(bool hasInternetAccess);

    public interface IDeviceService
    {
        string RuntimePlatform { get; }

        void StartTimer(TimeSpan interval, Func<bool> callback);

        void BeginInvokeOnMainThread(Action action);

        event ConnectionChangedEvent ConnectionChanged;

        bool HasInternetAccess();
    }
}
