// Stand-in for the Xamarin.Essentials package: VersionTracking and Platform.Init. The version is the
// host's (entry assembly's) version: CurrentVersion "major.minor.build", CurrentBuild the revision.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        static Version HostVersion =>
            (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version ?? new Version(1, 0, 0, 0);

        public static bool IsTracked { get; private set; }

        public static void Track() => IsTracked = true;

        public static string CurrentVersion
        {
            get
            {
                var v = HostVersion;
                return $"{v.Major}.{v.Minor}.{Math.Max(v.Build, 0)}";
            }
        }

        public static string CurrentBuild => Math.Max(HostVersion.Revision, 0).ToString();
    }

    public static class Platform
    {
        /// <summary>Accepts the activity and bundle the Android head passes; nothing to set up here.</summary>
        public static void Init(object activity, object bundle)
        {
        }
    }
}
