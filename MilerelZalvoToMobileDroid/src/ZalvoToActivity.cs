/*
 * Base activity that places one fragment into the window's root content view, leaving an existing
 * fragment in place.
 */
using Android.Support.V4.App;
using Android.Support.V7.App;
using Milerel.ZalvoTo.Mobile.Core;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class ZalvoToActivity : AppCompatActivity
    {
        protected void SetContentFragment(Fragment fragment)
        {
            // check if the fragment is NOT added
            if (SupportFragmentManager.FindFragmentById(Android.Resource.Id.Content) == null)
            {
                // add the fragment
                FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                // Replace on an empty container works as an add, and Commit schedules the change
                // rather than running it at once.
                ft.Replace(Android.Resource.Id.Content, fragment);
                ft.Commit();
            }
        }
    }
}
