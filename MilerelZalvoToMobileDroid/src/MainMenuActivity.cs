/*
 * Hosts the main menu fragment and turns its three click callbacks into navigation. Each handler
 * passes an activity type to GoToActivity, which forces a garbage collection and then starts that
 * activity. The menu activity is not finished, so it stays below the started screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    [Activity]
    public class MainMenuActivity : ZalvoToActivity, MainMenuFragment.IParent
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // SetContentFragment adds this only when the content container is empty, so a
            // recreated activity keeps its restored menu instead of stacking a second one.
            SetContentFragment(MainMenuFragment.NewInstance());
        }

        void MainMenuFragment.IParent.OnCatalogClick()
        {
            GoToActivity(typeof(RimsCatalogActivity));
        }

        void MainMenuFragment.IParent.OnContactsClick()
        {
            GoToActivity(typeof(ContactsActivity));
        }

        void MainMenuFragment.IParent.OnCarSelectorClick()
        {
            GoToActivity(typeof(CarSelectorActivity));
        }

        private void GoToActivity(Type type)
        {
            // A full collection runs before every navigation from the menu.
            GC.Collect();
            this.StartActivity(type);
        }
    }
}
