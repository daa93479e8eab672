/*
 * A search dialog. Each edit of the text box goes to SearchCarViewModel.Search, and the list shows
 * the view model's Results through a list adapter. The view model reports back through the
 * explicit IViewModelConfig methods to refresh the list and to show or hide the spinner. Tapping a
 * row hands that car to the parent and closes the dialog.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Milerel.ZalvoTo.Mobile.Core;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    /// <summary>
    /// Dialog that searches the cars by name as the user types and hands the picked one to its
    /// parent.
    /// </summary>
    public class SearchCarFragment : ZalvoToFragment<SearchCarFragment.IParent, SearchCarViewModel>, SearchCarViewModel.IViewModelConfig
    {
        public interface IParent
        {
            void ResultSelected(Car car);
        }

        private View _pbarLoading;
        private BaseListViewAdapter<Car, ViewHolder> _adapter;

        public static SearchCarFragment NewInstance()
        {
            return new SearchCarFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_search_car, container, false);

            ViewModel.Initialize(this);

            _pbarLoading = view.FindViewById(Resource.Id.pbarLoading);
            // The spinner starts hidden until the view model calls ShowLoading.
            _pbarLoading.Visibility = ViewStates.Gone;

            var txtSearch = view.FindViewById<EditText>(Resource.Id.txtSearch);
            // TextChanged fires on every edit, so a search is started for each keystroke with the
            // full current text.
            txtSearch.TextChanged += (sender, e) => ViewModel.Search(txtSearch.Text);

            _adapter = new BaseListViewAdapter<Car, ViewHolder>(Activity, ViewModel.Results, Resource.Layout.listitem_simple);
            // A row shows only the car's name.
            _adapter.BindView = (car, holder) => holder.LblText.Text = car.Name;
            _adapter.ViewHolderFactory = rowView => new ViewHolder(rowView);
            _adapter.OnBottomListReached = ViewModel.OnBottomListReached;

            var lvResults = view.FindViewById<ListView>(Resource.Id.lvResults);
            lvResults.Adapter = _adapter;
            lvResults.ItemClick += (sender, e) =>
            {
                // The click position indexes ViewModel.Results directly, which holds because the
                // adapter was built over that same collection. The parent gets the car before the
                // dialog is dismissed.
                Parent.ResultSelected(ViewModel.Results[e.Position]);
                Dismiss();
            };

            return view;
        }

        #region SearchCarViewModel.IViewModelConfig

        void SearchCarViewModel.IViewModelConfig.RefreshList()
        {
            // New results show only after this call; the adapter does not watch Results by itself.
            _adapter.NotifyDataSetChanged();
        }

        void SearchCarViewModel.IViewModelConfig.ShowLoading()
        {
            _pbarLoading.Visibility = ViewStates.Visible;
        }

        void SearchCarViewModel.IViewModelConfig.HideLoading()
        {
            _pbarLoading.Visibility = ViewStates.Gone;
        }

        #endregion

        private class ViewHolder : Java.Lang.Object
        {
            public TextView LblText { get; private set; }

            public ViewHolder(View rootView)
            {
                // The row's label is looked up once per row view and then reused on each bind.
                LblText = rootView.FindViewById<TextView>(Resource.Id.lbl_text);
            }
        }
    }
}
