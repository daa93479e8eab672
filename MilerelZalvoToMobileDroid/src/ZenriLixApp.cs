/*
 * Android application entry point that, at process start, records itself as the shared context and
 * passes itself to Bootstrapper.Initialize as the IBootstrapper; its RegisterDependencies adds
 * singleton registrations for registry, logging, file and path services.
 */
using System;
using Android.App;
using Milerel.ZalvoTo.Mobile.Core;
using XFramework.Core;
using XFramework.Core.Services;
using XFramework.Droid.IO;
using XFramework.Droid.Utils;
using Application = Android.App.Application;

namespace Milerel.ZalvoTo.Mobile.Droid
{
  [Application(Theme = "@style/AppTheme")]
  public class ZenriLixApp : Application, IBootstrapper
  {
    /// <summary>
    /// Handle-and-ownership constructor that Xamarin.Android uses to wrap the Java-created
    /// application object.
    /// </summary>
    protected ZenriLixApp(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
      : base(handle, transfer)
    { }
    public override void OnCreate()
    {
      base.OnCreate();
      // Assigned before Initialize runs.
      ApplicationUtils.Context = this;
      Bootstrapper.Initialize(this, OS.Android, ApplicationUtils.DeviceIsTablet);
    }

    void IBootstrapper.RegisterDependencies()
    {
      // Registered through a factory because RegistryProvider takes this application instance as
      // its constructor argument.
      Injector.Register<IRegistryProvider>(() => new RegistryProvider(this), LifeStyles.Singleton);
      Injector.Register<ILogger, Logger>(LifeStyles.Singleton);
      Injector.Register<IFileIO, FileIO>(LifeStyles.Singleton);

      Injector.Register<IPathService, PathService>(LifeStyles.Singleton);
    }
  }
}
