/*
 * Shows the details of one product whose id comes from the "pid" argument. OnCreateView hands this
 * fragment to the view model, then builds the toolbar, the large image, the contact button and a
 * horizontal list of paints over ViewModel.Paints. OnViewCreated loads the details, and the view
 * model then drives the screen through the explicit IRimDetailsViewModelConfig members below.
 * Those members redraw the details for a paint, refresh the list and toggle the info panels.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Milerel.ZalvoTo.Mobile.Core;
using XFramework.Core.Extensions;
using XFramework.Core.Utils;
using XFramework.Droid.App;
using XFramework.Droid.Utils;
using static Milerel.ZalvoTo.Mobile.Core.RimDetailsViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    /// <summary>
    /// Passed as itself to ViewModel.Initialize, so the view model can reach the explicit interface
    /// members below.
    /// </summary>
    public class RimDetailsFragment : ZalvoToFragment<RimDetailsFragment.IParent, Milerel.ZalvoTo.Mobile.Core.RimDetailsViewModel>, IRimDetailsViewModelConfig, Milerel.ZalvoTo.Mobile.Core.INetworkErrorManager
    {
        #region Variables

        /// <summary>
        /// Label made visible or invisible by the Show/HideNoInfoAvailablePanel callbacks.
        /// </summary>
        View _lblNoInfo;
        /// <summary>
        /// Cleared and refilled on every DrawPaint call. Show/HideInfoPanel toggle its visibility.
        /// </summary>
        ViewGroup _detailsContainer;

        ImageView _imgRim;

        Toolbar _toolbar;

        /// <summary>
        /// Wraps the ViewModel.Paints list; RefreshPaints tells it to rebind after that list
        /// changes.
        /// </summary>
        BaseRecyclerViewAdapter<Paint, ViewHolder> _adapter;

        #endregion

        #region Methods

        /// <summary>
        /// The "pid" key must match the one read in OnCreateView, or GetInt returns its default
        /// instead of the product id.
        /// </summary>
        public static RimDetailsFragment NewInstance(int productId)
        {
            var bundle = new Bundle();
            bundle.PutInt("pid", productId);

            var fragment = new RimDetailsFragment();
            fragment.Arguments = bundle;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_rim_details, container, false);
            
            // Runs before the adapter below reads ViewModel.Paints, and before any view model
            // callback can reach the views assigned further down.
            ViewModel.Initialize(this, Arguments.GetInt("pid"));

            InitStates(view, Resource.Layout.layout_state_loading_panel, null,
                Resource.Layout.layout_state_connection_error_panel, null);


            _toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            // Title and subtitle both start as title_paints. DrawPaint later replaces the title
            // with the selected paint's name.
            _toolbar.SetTitle(Resource.String.title_paints);
            _toolbar.SetSubtitle(Resource.String.title_paints);
            _toolbar.SetNavigationIcon(Resource.Drawable.icon_toolbar_back_navigation);
            _toolbar.NavigationClick += (sender, e) =>
            {
                Parent.OnBackClick();
            };

            _detailsContainer = view.FindViewById<ViewGroup>(Resource.Id.layout_wheels_details_container);

            _imgRim = view.FindViewById<ImageView>(Resource.Id.img_rim);
            _imgRim.Click += (sender, e) =>
            {
                // Opens the full-screen viewer for the currently selected paint. StartNew
                // dereferences the paint and its Image, so both must be set.
                RimImageExplorerActivity.StartNew(Activity, ViewModel.SelectedPaint);
            };

            _lblNoInfo = view.FindViewById(Resource.Id.lbl_no_info);

            view.FindViewById(Resource.Id.btn_transport).Click += (sender, e) =>
            {
                // If no activity can open the link, the failure callback shows a toast instead.
                ApplicationUtils.Intents.StartBrowserActivity(Activity, ViewModel.WebSiteContactsLink, (ctx, ex) => Toasts.CantCompleteAction(ctx));
            };

            _adapter = new BaseRecyclerViewAdapter<Paint, ViewHolder>(ViewModel.Paints, Resource.Layout.listitem_vertical_image_text);
            _adapter.BindView = BindCellView;
            _adapter.ViewHolderFactory = rv => new ViewHolder(rv);
            _adapter.OnItemClick += Adapter_OnItemClick;

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            // Horizontal, not reversed: the paints scroll left to right in list order.
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false));
            recyclerView.HasFixedSize = true;
            recyclerView.SetAdapter(_adapter);

            return view;
        }

        /// <summary>
        /// The state switches to Loading before the await and to Content only after LoadDetails
        /// finishes.
        /// </summary>
        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            UiState = UiState.Loading;
            await ViewModel.LoadDetails();
            UiState = UiState.Content;
        }

        private void Adapter_OnItemClick(ViewHolder holder, Paint paint)
        {
            // The fragment only forwards the click; the view model decides what happens, for
            // example calling DrawPaint.
            ViewModel.OnPaintClick(paint);
        }

        /// <summary>
        /// Called by the adapter for each visible cell; a recycled holder gets a fresh image and
        /// name for its new paint.
        /// </summary>
        private void BindCellView(Paint paint, ViewHolder holder)
        {
            UiUtils.LoadFitImage(Activity, paint.Image.Url, holder.ImgImage, true);
            holder.LblName.Text = paint.Name;
        }

        public override void OnConnectionError()
        {
            // The dialog's action sends the user back through the host, the same path as the
            // toolbar back button.
            Dialogs.ConnectionError(Activity, Parent.OnBackClick);
        }

        /// <summary>
        /// Returns early when there is no paint, when the views are not yet created, or when the
        /// fragment has no Activity. Clearing the container first keeps repeated calls from
        /// stacking rows. Brands come from ViewModel.Details, so they are the same for every paint,
        /// while sizes come from the paint. Example: empty Brands and a paint with two sizes give
        /// one bolt_pattern header and two ic_rim rows.
        /// </summary>
        void IRimDetailsViewModelConfig.DrawPaint(Paint paint)
        {
            if (paint == null || _detailsContainer == null || Activity == null)
            {
                return;
            }
                
            _detailsContainer.RemoveAllViews();
            _toolbar.Title = paint.Name;
            
            UiUtils.LoadImage(Activity, paint.Image.Url, _imgRim);

            if (!CollectionUtils.IsNullOrEmpty(ViewModel.Details.Brands))
            {
                _detailsContainer.AddView(new SimpleListHeaderView(Activity, GetString(Resource.String.characteristic_title_car_models)));
                ViewModel.Details.Brands.ForEach(s => _detailsContainer.AddView(new SimpleListItemView(Activity, s, Resource.Drawable.ic_car)));
            }

            if (!CollectionUtils.IsNullOrEmpty(paint.Size))
            {
                _detailsContainer.AddView(new SimpleListHeaderView(Activity, GetString(Resource.String.bolt_pattern)));
                paint.Size.ForEach(s => _detailsContainer.AddView(new SimpleListItemView(Activity, s, Resource.Drawable.ic_rim)));
            }
        }

        void IRimDetailsViewModelConfig.RefreshPaints()
        {
            // Rebinds the whole list rather than single items.
            _adapter.NotifyDataSetChanged();
        }

        void IRimDetailsViewModelConfig.ShowInfoPanel()
        {
            _detailsContainer.Visibility = ViewStates.Visible;
        }

        void IRimDetailsViewModelConfig.HideInfoPanel()
        {
            // Invisible keeps the container's space in the layout, unlike Gone.
            _detailsContainer.Visibility = ViewStates.Invisible;
        }

        void IRimDetailsViewModelConfig.ShowNoInfoAvailablePanel()
        {
            _lblNoInfo.Visibility = ViewStates.Visible;
        }

        void IRimDetailsViewModelConfig.HideNoInfoAvailablePanel()
        {
            _lblNoInfo.Visibility = ViewStates.Invisible;
        }

        #endregion

        /// <summary>
        /// Looks up the cell's image and name views once, so binding does not search the layout
        /// again.
        /// </summary>
        private class ViewHolder : ViewHolderWithPositionListener
        {
            public ImageView ImgImage { get; private set; }

            public TextView LblName { get; private set; }

            public ViewHolder(View rootView)
                : base(rootView)
            {
                ImgImage = rootView.FindViewById<ImageView>(Resource.Id.img_item);
                LblName = rootView.FindViewById<TextView>(Resource.Id.lbl_name_text);
            }
        }

        /// <summary>
        /// Implemented by the host. It is called for toolbar back and from the connection error
        /// dialog.
        /// </summary>
        public interface IParent
        {
            void OnBackClick();
        }
    }
}
