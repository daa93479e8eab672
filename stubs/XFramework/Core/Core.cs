// Stand-in for XFramework.Core (view-model base and platform enum): the members the app calls.
namespace XFramework.Core
{
    public enum OS
    {
        Android,
        iOS
    }

    public interface IViewModelConfigurator
    {
    }

    /// <summary>A view model talks back to its view through the configurator handed to Initialize.</summary>
    public abstract class BaseViewModel<TConfig> where TConfig : IViewModelConfigurator
    {
        protected TConfig Configurator { get; private set; }

        public virtual void Initialize(TConfig configurator)
        {
            Configurator = configurator;
        }
    }
}
