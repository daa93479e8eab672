/*
 * Shows the contacts fragment as its content; when the fragment asks to go back, it forces a
 * garbage collection and closes.
 */
using Android.App;
using Android.OS;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    [Activity()]
    public class ContactsActivity : ZalvoToActivity, ContactsFragment.IParent
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentFragment(ContactsFragment.NewInstance());
        }

        void ContactsFragment.IParent.OnBackClick()
        {
            System.GC.Collect();
            Finish();
         }
    }
}
