/*
 * Adapts Xamarin.Essentials connectivity and Xamarin.Forms device helpers to the app's device
 * service. The constructor subscribes to connectivity changes. Each change is re-raised as
 * ConnectionChanged, carrying the result of HasInternetAccess rather than the raw event data.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EllaRen.Services.Device
{
    public class CurrentDeviceService : IDeviceService
    {
        public CurrentDeviceService()
        {
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }
        
        #region IConnectivityChange

        public event ConnectionChangedEvent ConnectionChanged;

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The null-conditional invoke skips raising the event when no handler is attached.
            ConnectionChanged?.Invoke(HasInternetAccess());
        }

        #endregion

        #region IDeviceService

        public string RuntimePlatform => Xamarin.Forms.Device.RuntimePlatform;

        public void BeginInvokeOnMainThread(Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }

        public bool HasInternetAccess()
        {
            // Unknown counts as online, so only a known state other than Internet reports no
            // access.
            return Connectivity.NetworkAccess == NetworkAccess.Internet
                || Connectivity.NetworkAccess == NetworkAccess.Unknown;
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Xamarin.Forms.Device.StartTimer(interval, callback);
        }

        #endregion
    }
}
