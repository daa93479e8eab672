// Stand-in for XFramework.Core.Injection: a static injector over a real SimpleInjector container.
using System;
using SimpleInjector;

namespace XFramework.Core.Injection
{
    public static class Injector
    {
        static SimpleInjector.SimpleInjectorContainer _container;

        public static void InitializeWith(SimpleInjector.SimpleInjectorContainer container)
        {
            _container = container;
        }

        public static T Resolve<T>() where T : class => _container.Container.GetInstance<T>();

        public static void AddDependency<TInterface, TImplementation>(Lifestyle lifestyle)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            _container.Container.Register<TInterface, TImplementation>(lifestyle);
        }

        public static void AddDependency<TInterface>(Func<TInterface> constructor, Lifestyle lifestyle) where TInterface : class
        {
            _container.Container.Register(constructor, lifestyle);
        }
    }
}

namespace XFramework.Core.Injection.SimpleInjector
{
    public class SimpleInjectorContainer
    {
        public global::SimpleInjector.Container Container { get; } = new global::SimpleInjector.Container();

        public SimpleInjectorContainer()
        {
            // Registrations go on after the first resolve in the app's start, so the container is
            // neither verified nor locked by it.
            Container.Options.EnableAutoVerification = false;
        }
    }
}
