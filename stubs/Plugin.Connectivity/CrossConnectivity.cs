// Stand-in for the Xam.Plugin.Connectivity package: CrossConnectivity.Current follows the
// Xamarin.Essentials stand-in's Connectivity (one shared state). To change it, call
// Xamarin.Essentials.Connectivity.SetNetworkAccess(...); this raises ConnectivityChanged here too.
using System;
using Plugin.Connectivity.Abstractions;
using Essentials = Xamarin.Essentials;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly Lazy<IConnectivity> implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

        /// <summary>
        /// Fixed at true here, while the package reports whether the platform has an
        /// implementation.
        /// </summary>
        public static bool IsSupported => true;

        public static IConnectivity Current => implementation.Value;
    }

    public class ConnectivityImplementation : IConnectivity
    {
        public ConnectivityImplementation()
        {
            Essentials.Connectivity.ConnectivityChanged += (sender, e) =>
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(IsConnected));
        }

        public bool IsConnected
        {
            get
            {
                var access = Essentials.Connectivity.NetworkAccess;
                return access == Essentials.NetworkAccess.Internet || access == Essentials.NetworkAccess.ConstrainedInternet;
            }
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}
