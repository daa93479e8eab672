// Stand-in for XFramework.Droid.App: fragment bases with loading/content states and a parent.
using Android.Views;
using Android.Support.V4.App;

namespace XFramework.Droid.App
{
    public enum UiState
    {
        Loading,
        Content,
        Processing = Loading,
        Success = Content
    }

    public class BaseFragment : DialogFragment
    {
        View _loadingView;
        View _errorView;
        View[] _contentViews = new View[0];
        UiState _uiState;

        /// <summary>The loading, error and content views, by their ids in the fragment's view.</summary>
        protected void InitStates(View view, int loadingViewId, int errorViewId, int contentViewId)
        {
            _loadingView = view.FindViewById(loadingViewId);
            _errorView = view.FindViewById(errorViewId);
            _contentViews = new[] { view.FindViewById(contentViewId) };
        }

        /// <summary>The loading and error panels inflated from their layouts, laid over the fragment's view.</summary>
        protected void InitStates(View view, int loadingLayoutId, string loadingText, int errorLayoutId, string errorText)
        {
            var root = (ViewGroup)view;
            var inflater = LayoutInflater.From(view.Context);
            _loadingView = inflater.Inflate(loadingLayoutId, root, false);
            _errorView = inflater.Inflate(errorLayoutId, root, false);
            _errorView.Visibility = ViewStates.Gone;
            root.AddView(_loadingView);
            root.AddView(_errorView);
        }

        public UiState UiState
        {
            get => _uiState;
            set
            {
                _uiState = value;
                bool loading = value == UiState.Loading;
                if (_loadingView != null) _loadingView.Visibility = loading ? ViewStates.Visible : ViewStates.Gone;
                if (_errorView != null) _errorView.Visibility = ViewStates.Gone;
                foreach (var content in _contentViews) content.Visibility = loading ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
    }

    public class BaseFragmentWithParent<TParent> : BaseFragment where TParent : class
    {
        /// <summary>The parent fragment where it is a TParent, else the activity.</summary>
        protected TParent Parent => ParentFragment as TParent ?? Activity as TParent;
    }
}
