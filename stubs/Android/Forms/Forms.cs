// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init and ExportRendererAttribute (both in namespace
// Xamarin.Forms, in the platform assembly). Init puts the phone's platform in Device.PlatformServices (its main
// thread is the thread and SynchronizationContext Init runs on), makes Application work (system resources,
// phone idiom, screen info) and registers the renderers the loaded assemblies export.
using System;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            // Animations tick on this main thread: a ticker made for an earlier Init is dropped.
            Ticker.SetDefault(null);
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }
}
