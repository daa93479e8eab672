/*
 * Shows a paged three-column grid of rim products and opens a details activity when one is tapped.
 * The activity only hosts RimCatalogFragment and implements its IParent callbacks for closing and
 * for showing details. The fragment registers itself with the view model, binds an adapter to the
 * view model's Rims list and asks for more when the bottom is reached. It starts the fetch in
 * OnViewCreated, and the view model calls RefreshList back to redraw the grid and end the
 * processing state.
 */
using Android.App;
using Android.OS;
using Milerel.ZalvoTo.Mobile.Core;
using Android.Content;
using Android.Support.V7.Widget;
using System;
using Android.Views;
using XFramework.Droid.Utils;
using Android.Widget;
using XFramework.Core.Extensions;
using XFramework.Core.Utils;
using Newtonsoft.Json;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    [Activity]
    public class RimsCatalogActivity : ZalvoToActivity, RimCatalogFragment.IParent
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentFragment(RimCatalogFragment.NewInstance());
        }

        void RimCatalogFragment.IParent.OnBackClick()
        {
            GC.Collect();
            Finish();
        }

        void RimCatalogFragment.IParent.ShowDetails(Product rim)
        {
            GC.Collect();
            RimDetailsActivity.StartNew(this, rim);
        }
    }

    public class RimCatalogFragment : ZalvoToFragment<RimCatalogFragment.IParent, RimsCatalogViewModel>,
     RimsCatalogViewModel.IViewModelConfig
    {
        public interface IParent
        {
            void OnBackClick();
            void ShowDetails(Product rim);
        }

        private BaseRecyclerViewAdapter<Product, ViewHolder> _adapter;

        public static RimCatalogFragment NewInstance()
        {
            return new RimCatalogFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.rim_catalog_layout, container, false);

            // Registers this fragment as the view model's IViewModelConfig so that RefreshList
            // calls reach it; this happens before the adapter below is created.
            ViewModel.Initialize(this);

            InitStates(view, Resource.Id.pbar, Resource.Id.lytConnectionError, Resource.Id.rvList);

            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitle(Resource.String.rims_catalog);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_close_dark);

            toolbar.NavigationClick += (sender, e) => Parent.OnBackClick();

            // The adapter is given the view model's Rims collection, so items added by later pages
            // appear after NotifyDataSetChanged without building a new adapter.
            _adapter = new BaseRecyclerViewAdapter<Product, ViewHolder>(ViewModel.Rims, Resource.Layout.rim_catalog_cell_layout);

            _adapter.BindView = BindCellView;

            _adapter.ViewHolderFactory = rv => new ViewHolder(rv);

            // Scrolling to the end of the grid asks the view model for further items.
            _adapter.OnBottomListReached += ViewModel.OnBottomListReached;

            _adapter.OnItemClick += Adapter_OnItemClick;

            var rvList = view.FindViewById<RecyclerView>(Resource.Id.rvList);
            rvList.SetLayoutManager(new GridLayoutManager(Activity, 3, GridLayoutManager.Vertical, false));
            rvList.HasFixedSize = true;
            rvList.SetAdapter(_adapter);

            return view;
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // The processing state stays on until RefreshList sets Success.
            UiState = XFramework.Droid.App.UiState.Processing;

            await ViewModel.GetRims();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // The paged source is reset only when no rims are held; a loaded list is kept for the
            // next time the view is created.
            if (ViewModel.Rims.IsNullOrEmpty())
            {
                ViewModel.PagedEnumerable.Reset();
            }
        }

        private void BindCellView(Product rim, ViewHolder holder)
        {
            holder.LblName.Text = rim.Name;
            // The final argument is passed through to UiUtils.LoadFitImage as given.
            UiUtils.LoadFitImage(Activity, rim.Image.Url, holder.ImgImage, true);
        }

        private void Adapter_OnItemClick(ViewHolder vh, Product rim)
        {
            Parent.ShowDetails(rim);
        }

        #region RimsCatalogViewModel.IViewModelConfig

        void RimsCatalogViewModel.IViewModelConfig.RefreshList()
        {
            // Any exception from the adapter refresh is ignored, and the state is still set to
            // Success.
            try
            {
                _adapter.NotifyDataSetChanged();
            }
            catch
            {

            }
            UiState = XFramework.Droid.App.UiState.Success;
        }

        #endregion

        #region INetworkErrorManager

        public override void OnConnectionError()
        {
            // Dismissing the connection error dialog closes the catalog through the same path as
            // the toolbar's close button.
            Dialogs.ConnectionError(Activity, Parent.OnBackClick);
        }

        #endregion

        private class ViewHolder : ViewHolderWithPositionListener
        {
            public TextView LblName { get; private set; }

            public ImageView ImgImage { get; private set; }

            public ViewHolder(View rootView) : base(rootView)
            {
                LblName = rootView.FindViewById<TextView>(Resource.Id.lblName);
                ImgImage = rootView.FindViewById<ImageView>(Resource.Id.imgImage);
            }
        }
    }
}
