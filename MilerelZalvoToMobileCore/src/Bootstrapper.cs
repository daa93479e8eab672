/*
 * Sets up the dependency container at startup and records the device's platform and form factor.
 * Injector is a thin layer over the framework's static container, backed by SimpleInjector, and
 * maps the app's LifeStyles onto SimpleInjector lifestyles. Initialize must run before any client,
 * module or view model is resolved, because all of them are looked up through Injector.
 */
using System;
using System.Net.Http;

using XFramework.Core;
using XFramework.Core.Injection;
using XFramework.Core.Injection.SimpleInjector;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public static class Injector
    {
        public static void Configure()
        {
            XFramework.Core.Injection.Injector.InitializeWith(new SimpleInjectorContainer());
        }

        public static T Resolve<T>() where T : class
        {
            return XFramework.Core.Injection.Injector.Resolve<T>();
        }

        public static void Register<TInterface, TImplementation>(LifeStyles lifeStyleType = LifeStyles.Transient)
            where TInterface : class
            where TImplementation : class, TInterface, new()
        {
            // Only Singleton changes the lifestyle; any other LifeStyles value falls back to
            // Transient.
            var lifeStyle = SimpleInjector.Lifestyle.Transient;

            if (lifeStyleType == LifeStyles.Singleton)
            {
                lifeStyle = SimpleInjector.Lifestyle.Singleton;
            }

            XFramework.Core.Injection.Injector.AddDependency<TInterface, TImplementation>(lifeStyle);
        }

        /// <summary>
        /// The factory's result is registered under TInterface.
        /// </summary>
        public static void Register<TInterface, TImplementation>(Func<TImplementation> constructor, LifeStyles lifeStyleType = LifeStyles.Transient)
            where TInterface : class
            where TImplementation : class, TInterface, new()
        {
            var lifeStyle = SimpleInjector.Lifestyle.Transient;

            if (lifeStyleType == LifeStyles.Singleton)
            {
                lifeStyle = SimpleInjector.Lifestyle.Singleton;
            }

            XFramework.Core.Injection.Injector.AddDependency<TInterface>(constructor, lifeStyle);
        }

        /// <summary>
        /// The Clients, Modules and ViewModels registries use this overload; there the type
        /// argument is inferred from the lambda, so each concrete class is registered as itself.
        /// </summary>
        public static void Register<TInterface>(Func<TInterface> constructor, LifeStyles lifeStyleType = LifeStyles.Transient)
            where TInterface : class
        {
            var lifeStyle = SimpleInjector.Lifestyle.Transient;

            if (lifeStyleType == LifeStyles.Singleton)
            {
                lifeStyle = SimpleInjector.Lifestyle.Singleton;
            }

            XFramework.Core.Injection.Injector.AddDependency(constructor, lifeStyle);
        }
    }

    public static class Bootstrapper
    {
        public static OS CurrentOS { get; private set; }

        public static bool IsTablet { get; private set; }

        public static void Initialize(IBootstrapper bootstrapper, OS currentOS, bool isTablet)
        {
            // The container must exist before anything is registered, and the shared HttpClient
            // comes first because every BaseClient resolves it in its constructor.
            Core.Injector.Configure();

            Core.Injector.Register<HttpClient>(() => new HttpClient() { Timeout = TimeSpan.FromSeconds(20) }, LifeStyles.Singleton);

            Clients.RegisterDependencies();
            Modules.RegisterDependencies();
            ViewModels.RegisterDependencies();

            // Platform registrations come after the shared ones. CurrentOS and IsTablet are set
            // last, and SlideShowClient reads them per request rather than at construction.
            bootstrapper.RegisterDependencies();

            CurrentOS = currentOS;
            IsTablet = isTablet;
        }
    }
}
