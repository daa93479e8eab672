/*
 * Hosts the car selector fragment as this activity's content and receives its callbacks. Going
 * back finishes the activity, and choosing a car starts the configurator with that car. Gallery
 * and camera results, permission replies and key-up events are routed to whatever fragment sits in
 * the content container. Each route checks that the fragment exists and has the expected type.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Milerel.ZalvoTo.Mobile.Core;
using XFramework.Droid.App;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    [Activity]
    public class CarSelectorActivity : ZalvoToActivity, CarSelectorFragment.IParent
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentFragment(CarSelectorFragment.NewInstance());
        }

        void CarSelectorFragment.IParent.OnBackClick()
        {
            // A full garbage collection is forced before leaving the screen, as in every other
            // route out of this activity.
            System.GC.Collect();
            Finish();
        }

        void CarSelectorFragment.IParent.GoToCarConfigurator(Car selectedCar)
        {
            System.GC.Collect();
            // The chosen car is handed straight to the configurator's start helper; this activity
            // stays on the back stack.
            ConfiguratorActivity.StartNew(this, selectedCar);
        }

        /// <summary>
        /// The gallery and camera request codes are tried in turn. The first path found is
        /// given to the fragment and returns early; otherwise the drawer is reopened.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            System.GC.Collect();

            // This is null when the content container is empty or holds a fragment of another
            // type. Every use below checks for that.
            CarSelectorFragment frag = SupportFragmentManager.FindFragmentById(Android.Resource.Id.Content) as CarSelectorFragment;

            string path = CameraUtils.HandleGalleryActivityResult(CarSelectorFragment.GalleryIntentRequestCode, this, requestCode, resultCode, data);
            if (path != null && frag != null)
            {
                frag.SetImageFromUri(path);
                return;
            }

            // Unlike the gallery handler, the camera handler gets no intent data or context, only
            // the request code and result code to match.
            path = CameraUtils.HandleCameraActivityResult(CarSelectorFragment.CameraIntentRequestCode, requestCode, resultCode);
            if (path != null && frag != null)
            {
                frag.SetImageFromUri(path);
                return;
            }

            // The base handling only runs on this fall-through path, since a delivered image
            // returns before reaching it.
            frag?.OpenDrawer();

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Permissions are asked through the activity, so their reply is handed on to the content
        /// fragment, which relaunches the camera.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // The null-conditional skips forwarding when there is no fragment, but the base call
            // below still runs either way.
            SupportFragmentManager.FindFragmentById(Android.Resource.Id.Content)?.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override bool OnKeyUp(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            // Only BaseFragment content gets the key first. When it returns true, the event is
            // consumed and the base activity never sees it.
            BaseFragment frag = SupportFragmentManager.FindFragmentById(Android.Resource.Id.Content) as BaseFragment;

            if (frag != null && frag.OnKeyUp(keyCode, e))
            {
                return true;
            }

            return base.OnKeyUp(keyCode, e);
        }
    }
}
