/*
 * View model for the splash screen; it adds no state or view callbacks of its own.
 */
using XFramework.Core;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class SplashScreenViewModel : BaseViewModel<SplashScreenViewModel.IViewModelConfig>
    {
        public interface IViewModelConfig : IViewModelConfigurator
        {
        }
    }
}
