/*
 * Builds the configurator screen, with a car editor on top and a horizontal rim list built over
 * the view model's Rims collection. The car arrives as JSON in the fragment arguments;
 * OnCreateView deserializes it and passes it to ViewModel.Initialize together with this fragment.
 * OnViewCreated then starts loading the rims. The view model's callbacks arrive through the
 * explicit IViewModelConfig methods, which toggle the spinner, error layout and list, draw the car
 * and place a selected rim. Rim taps and reaching the list end go straight back to the view model.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Milerel.ZalvoTo.Mobile.Core;
using Newtonsoft.Json;
using XFramework.Droid.ExtensionMethods;
using XFramework.Droid.Utils;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    /// <summary>
    /// Shows the chosen car in the editor and the rims under it; a tapped rim is placed on the car.
    /// </summary>
    public class ConfiguratorFragment : ZalvoToFragment<ConfiguratorFragment.IParent, ConfiguratorViewModel>, ConfiguratorViewModel.IViewModelConfig
    {
        public interface IParent
        {
            void OnBackClick();
        }

        private CarEditorView _carEditor;
        private View _pbarRims;
        private View _lytErrorRims;
        private RecyclerView _rvRims;
        private BaseRecyclerViewAdapter<Rim, ViewHolder> _adapter;

        public static ConfiguratorFragment NewInstance(Car car)
        {
            var bundle = new Bundle();
            // Read back in OnCreateView under the same "car" key.
            bundle.PutObject("car", car);

            var fragment = new ConfiguratorFragment();
            fragment.Arguments = bundle;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_configurator, container, false);

            var toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitle(Resource.String.configurator_title);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_24dp);
            // Leaving the screen is the parent's job, reached through IParent.
            toolbar.NavigationClick += (sender, e) => Parent.OnBackClick();

            _carEditor = view.FindViewById<CarEditorView>(Resource.Id.carEditor);
            _pbarRims = view.FindViewById(Resource.Id.pbarRims);
            _lytErrorRims = view.FindViewById(Resource.Id.lytErrorRims);

            // The adapter is built over ViewModel.Rims, and changes to that list reach the screen
            // only through NotifyDataSetChanged in ShowRims.
            _adapter = new BaseRecyclerViewAdapter<Rim, ViewHolder>(ViewModel.Rims, Resource.Layout.listitem_vertical_image_text);
            _adapter.BindView = BindCellView;
            _adapter.ViewHolderFactory = rv => new ViewHolder(rv);
            // Reaching the end of the list is reported straight to the view model, with no
            // handling in the fragment.
            _adapter.OnBottomListReached = ViewModel.OnBottomListReached;
            // A tap does not change the editor directly; the view model decides, and the rim
            // reaches the car through the SelectRim callback.
            _adapter.OnItemClick += (holder, rim) => ViewModel.SelectRim(rim);

            _rvRims = view.FindViewById<RecyclerView>(Resource.Id.rvRims);
            _rvRims.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false));
            // HasFixedSize tells the RecyclerView that adapter changes don't alter its own size,
            // so it skips relayout of itself on updates.
            _rvRims.HasFixedSize = true;
            _rvRims.SetAdapter(_adapter);

            // This runs after every view field and the adapter are assigned, so IViewModelConfig
            // callbacks made during Initialize find them set.
            ViewModel.Initialize(this, JsonConvert.DeserializeObject<Car>(Arguments.GetString("car")));

            return view;
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Rims are requested only after OnCreateView has run Initialize, so the view model
            // already has its car and this callback target.
            await ViewModel.GetRims();
        }

        /// <summary>
        /// The adapter calls this for each row it binds, with a holder whose views were looked up
        /// once.
        /// </summary>
        private void BindCellView(Rim rim, ViewHolder holder)
        {
            UiUtils.LoadFitImage(Activity, rim.Url, holder.ImgImage, true);
            holder.LblName.Text = rim.Name;
        }

        #region ConfiguratorViewModel.IViewModelConfig

        void ConfiguratorViewModel.IViewModelConfig.ShowFullLoadingRims()
        {
            _pbarRims.Visibility = ViewStates.Visible;
        }

        void ConfiguratorViewModel.IViewModelConfig.HideFullLoadingRims()
        {
            _pbarRims.Visibility = ViewStates.Gone;
        }

        void ConfiguratorViewModel.IViewModelConfig.ShowErrorLoadingRims()
        {
            _lytErrorRims.Visibility = ViewStates.Visible;
        }

        void ConfiguratorViewModel.IViewModelConfig.HideErrorLoadingRims()
        {
            _lytErrorRims.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// With switchOnlyVisibility the list is only shown again, without a rebind.
        /// </summary>
        void ConfiguratorViewModel.IViewModelConfig.ShowRims(bool switchOnlyVisibility)
        {
            _rvRims.Visibility = ViewStates.Visible;
            // With false, the adapter rebinds all rows. With true, rows that were bound before
            // reappear unchanged.
            if (!switchOnlyVisibility)
            {
                _adapter.NotifyDataSetChanged();
            }
        }

        void ConfiguratorViewModel.IViewModelConfig.HideRims()
        {
            _rvRims.Visibility = ViewStates.Gone;
        }

        void ConfiguratorViewModel.IViewModelConfig.DrawCar(Car car)
        {
            _carEditor.Text = car.Name;
            // Loading is set before the request and cleared in both the success and the failure
            // callback, so a failed image doesn't leave the spinner on.
            _carEditor.Loading = true;
            UiUtils.LoadImage(Activity, car.Url, _carEditor.ImageView, () => _carEditor.Loading = false, () => _carEditor.Loading = false);
        }

        void ConfiguratorViewModel.IViewModelConfig.SelectRim(Rim rim)
        {
            _carEditor.ShowRim(rim);
        }

        #endregion

        /// <summary>
        /// Holds the row's image and name views found once per row, so BindCellView doesn't search
        /// the view tree on each bind.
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
    }
}
