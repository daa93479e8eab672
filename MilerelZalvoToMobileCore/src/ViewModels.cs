/*
 * Registry of the screen view models: RegisterDependencies registers one singleton of each, and
 * each property resolves it from the container. Because they are singletons, state such as the
 * configurator's loaded rims or the main menu's images is kept when a screen is left and entered
 * again.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
    public static class ViewModels
    {
        public static SplashScreenViewModel Carousel => Injector.Resolve<SplashScreenViewModel>();
        public static MainMenuViewModel MainMenu => Injector.Resolve<MainMenuViewModel>();
        public static ContactsViewModel Contacts => Injector.Resolve<ContactsViewModel>();
        public static CarSelectorViewModel CarSelector => Injector.Resolve<CarSelectorViewModel>();
        public static ConfiguratorViewModel Configurator => Injector.Resolve<ConfiguratorViewModel>();
        public static RimsCatalogViewModel RimsCatalog => Injector.Resolve<RimsCatalogViewModel>();
        public static SearchCarViewModel SearchCar => Injector.Resolve<SearchCarViewModel>();
        public static RimDetailsViewModel RimDetails => Injector.Resolve<RimDetailsViewModel>();

        /// <summary>
        /// Must run after the container is configured; Bootstrapper.Initialize calls it after the
        /// clients and modules are registered.
        /// </summary>
        public static void RegisterDependencies()
        {
            Injector.Register(() => new SplashScreenViewModel(), LifeStyles.Singleton);
            Injector.Register(() => new MainMenuViewModel(), LifeStyles.Singleton);
            Injector.Register(() => new ContactsViewModel(), LifeStyles.Singleton);
            Injector.Register(() => new CarSelectorViewModel(), LifeStyles.Singleton);
            Injector.Register(() => new ConfiguratorViewModel(), LifeStyles.Singleton);
            Injector.Register(() => new RimsCatalogViewModel(), LifeStyles.Singleton);
            Injector.Register(() => new SearchCarViewModel(), LifeStyles.Singleton);
            Injector.Register(() => new RimDetailsViewModel(), LifeStyles.Singleton);
        }
    }
}
