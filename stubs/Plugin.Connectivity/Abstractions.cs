// Stand-in for the Xam.Plugin.Connectivity package: the abstractions the app uses.
using System;

namespace Plugin.Connectivity.Abstractions
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(bool isConnected) => IsConnected = isConnected;

        public bool IsConnected { get; }
    }

    /// <summary>
    /// The package's interface also has ConnectionTypes and IsReachable.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}
