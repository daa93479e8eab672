/*
 * Registry of the feature modules, built the same way as Clients: RegisterDependencies registers
 * one singleton of each module, and each property resolves the shared instance from the container
 * on every access.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
    public static class Modules
    {
        public static CarsModule Cars => Injector.Resolve<CarsModule>();
        public static RimsModule Rims => Injector.Resolve<RimsModule>();
        public static SlideShowModule SlideShow => Injector.Resolve<SlideShowModule>();
        public static ProductsModule Products => Injector.Resolve<ProductsModule>();

        public static void RegisterDependencies()
        {
            Injector.Register(() => new CarsModule(), LifeStyles.Singleton);
            Injector.Register(() => new RimsModule(), LifeStyles.Singleton);
            Injector.Register(() => new SlideShowModule(), LifeStyles.Singleton);
            Injector.Register(() => new ProductsModule(), LifeStyles.Singleton);
        }
    }
}
