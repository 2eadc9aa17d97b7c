// Stands in for Xamarin.Essentials' Connectivity: the phone's network access, which the host
// changes with SetNetworkAccess (its offline/online commands); a change raises ConnectivityChanged.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps network access in a static field that starts at Internet and changes only through
    /// SetNetworkAccess, which raises ConnectivityChanged only when the value actually changes.
    /// </summary>
    public static class Connectivity
    {
        private static NetworkAccess networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => networkAccess;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (networkAccess == access)
            {
                return;
            }

            networkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }

        public override string ToString() => $"{nameof(NetworkAccess)}: {NetworkAccess}";
    }
}
