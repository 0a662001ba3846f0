// Stand-in for the Xamarin.Essentials package: Launcher and Browser. Nothing is opened; the last
// URI each was asked to open is kept in LastOpenedUri for the device stand-in and tests to read.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public static class Launcher
    {
        public static string LastOpenedUri { get; private set; }

        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            LastOpenedUri = uri;
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri) => OpenAsync(uri?.OriginalString);
    }

    public static class Browser
    {
        public static string LastOpenedUri { get; private set; }

        public static BrowserLaunchMode LastLaunchMode { get; private set; }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            LastOpenedUri = uri;
            LastLaunchMode = launchMode;
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode) => OpenAsync(uri?.OriginalString, launchMode);
    }
}
