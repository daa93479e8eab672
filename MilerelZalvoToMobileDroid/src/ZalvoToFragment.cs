using Milerel.ZalvoTo.Mobile.Core;
using XFramework.Droid.App;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    /// <summary>
    /// Base of the app's fragments: the parent they report to and their view model, resolved from
    /// the core's injector. Connection errors are ignored unless a fragment overrides
    /// OnConnectionError.
    /// </summary>
    public class ZalvoToFragment<TParent, TViewModel> : BaseFragmentWithParent<TParent>, INetworkErrorManager
        where TParent : class
        where TViewModel : class
    {
        private TViewModel _viewModel;

        protected TViewModel ViewModel => _viewModel ?? (_viewModel = Injector.Resolve<TViewModel>());

        public virtual void OnConnectionError()
        {
        }
    }
}
