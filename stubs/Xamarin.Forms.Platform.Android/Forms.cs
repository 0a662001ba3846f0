// Stand-in for the Xamarin.Forms.Platform.Android package: Forms.Init installs a headless Forms
// platform (platform services on the device's main looper, device info, the system resources, the
// export attributes' registrations and the answers to alerts) so pages, bindings, Shell navigation
// and XAML run without native renderers.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object gate = new object();

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            lock (gate)
            {
                if (IsInitialized)
                {
                    return;
                }
                Device.PlatformServices = new HeadlessPlatformServices();
                Device.Info = new HeadlessDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                // Loaded before the registrations scan the assemblies: it registers the XAML
                // resource loader that merged ResourceDictionary sources use.
                System.GC.KeepAlive(typeof(Xaml.Extensions).Assembly);
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
                Dialogs.Install();
                IsInitialized = true;
            }
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(System.Type handler, System.Type target) : base(handler, target)
        {
        }
    }
}
