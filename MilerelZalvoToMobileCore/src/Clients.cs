/*
 * Registry of the service clients. RegisterDependencies, called by Bootstrapper.Initialize,
 * registers one singleton of each client. Each property resolves it from the container on every
 * access, so all callers share the same client and its HttpClient.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
    public static class Clients
    {
        public static CarsClient Cars => Injector.Resolve<CarsClient>();
        public static SlideShowClient SlideShow => Injector.Resolve<SlideShowClient>();
        public static RimsClient Rims => Injector.Resolve<RimsClient>();
        public static ProductsClient Product => Injector.Resolve<ProductsClient>();

        public static void RegisterDependencies()
        {
            Injector.Register(() => new CarsClient(), LifeStyles.Singleton);
            Injector.Register(() => new SlideShowClient(), LifeStyles.Singleton);
            Injector.Register(() => new RimsClient(), LifeStyles.Singleton);
            Injector.Register(() => new ProductsClient(), LifeStyles.Singleton);
        }
    }
}
