/*
 * Launcher activity that shows the splash fragment and, when that fragment calls back, opens the
 * main menu.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Milerel.ZalvoTo.Mobile.Core;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    [Activity(MainLauncher = true)]
    public class SplashScreenActivity : ZalvoToActivity, SplashScreenFragment.IParent
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentFragment(SplashScreenFragment.NewInstance());
        }

        void SplashScreenFragment.IParent.LaunchNextActivity()
        {
            this.StartActivity(typeof(MainMenuActivity));
            // Finishing removes the splash screen, so Back from the menu does not return to it.
            this.Finish();
        }
    }
}
