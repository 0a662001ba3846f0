// Stand-in for the Xamarin.Essentials package: Connectivity. The state starts as Internet.
// Device hook: Connectivity.SetNetworkAccess(NetworkAccess) is the one public call through which the
// device stand-in (host or tests) changes it; on a change it raises ConnectivityChanged on the main
// thread, as a device's connectivity broadcast arrives, and the Plugin.Connectivity stand-in follows it
// to raise its own event.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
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
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static readonly object gate = new object();
        static NetworkAccess access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess
        {
            get { lock (gate) return access; }
        }

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>Device hook: changes the network state and raises ConnectivityChanged when it differs.</summary>
        public static void SetNetworkAccess(NetworkAccess value)
        {
            lock (gate)
            {
                if (access == value)
                    return;
                access = value;
            }
            MainThread.BeginInvokeOnMainThread(() => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value)));
        }
    }
}
