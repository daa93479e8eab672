/*
 * Builds the contacts screen: a toolbar with back navigation to the parent, one ContactItemView
 * per view-model contact, a button for the contacts web page, and a map. The map loads
 * asynchronously. When it is ready, a marker is placed for each address and the camera is animated
 * to the position the view model gives.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Milerel.ZalvoTo.Mobile.Core;
using System;
using XFramework.Core.Utils;
using XFramework.Droid.Utils;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class ContactsFragment : ZalvoToFragment<ContactsFragment.IParent, ContactsViewModel>, IOnMapReadyCallback
    {
        public interface IParent
        {
            void OnBackClick();
        }

        public static ContactsFragment NewInstance() => new ContactsFragment();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var res = inflater.Inflate(Resource.Layout.fragment_contacts, container, false);

            var tb = res.FindViewById<Toolbar>(Resource.Id.my_toolbar);
            tb.SetTitle(Resource.String.fragment_contacts_title);
            tb.SetSubtitle(Resource.String.fragment_contacts_subTitle);
            tb.SetNavigationIcon(Resource.Drawable.ic_arrow_back_24dp);
            // The back arrow delegates to the hosting parent instead of finishing anything itself.
            tb.NavigationClick += (sender, e) => Parent.OnBackClick();
            ViewGroup itemsViewGroup = res.FindViewById<ViewGroup>(Resource.Id.vg_contacts);
            // Rows appear in the same order as ViewModel.Contacts.
            foreach (Contact c in ViewModel.Contacts)
            {
                itemsViewGroup.AddView(new ContactItemView(Activity, c));
            }
            res.FindViewById(Resource.Id.btn_goToWeb).Click += (sender, e) =>
            {
                // If the browser cannot be started, the error callback shows the generic toast
                // instead.
                ApplicationUtils.Intents.StartBrowserActivity(Activity, ViewModel.WebSiteContactsLink, (ctx, ex) =>
                {
                    Toasts.CantCompleteAction(ctx);
                });
            };

            ((SupportMapFragment)ChildFragmentManager.FindFragmentById(Resource.Id.map)).GetMapAsync(this);

            return res;
        }

        /// <summary>
        /// GetMapAsync calls this once the map is ready, which may be after OnCreateView has
        /// already returned.
        /// </summary>
        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap)
        {
            foreach (GeoContact geo in ViewModel.Addresses)
            {
                MarkerOptions markerOptions = new MarkerOptions();
                markerOptions.SetPosition(new LatLng(geo.Lat, geo.Lng));
                googleMap.AddMarker(markerOptions);
            }

            // The key holds latitude in First and longitude in Second, and the value is the zoom.
            // For example, key (45, 9) with value 12 targets 45,9 at zoom 12.
            var cp = ViewModel.CameraPosition;
            CameraPosition.Builder b = CameraPosition.InvokeBuilder();
            b.Target(new LatLng(cp.Key.First, cp.Key.Second));
            b.Zoom(cp.Value);
            var cu = CameraUpdateFactory.NewCameraPosition(b.Build());
            // The camera animates over 3000 ms with no completion callback.
            googleMap.AnimateCamera(cu, 3000, null);
        }
    }
}
