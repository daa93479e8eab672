/*
 * Splash fragment that inflates its layout, waits one second once the view exists, and then asks
 * its parent through IParent to launch the next screen. If the fragment was detached during the
 * wait, it skips that call. The wait runs in an async void override, so the framework does not
 * wait for it.
 */
using Android.OS;
using Android.Views;
using Milerel.ZalvoTo.Mobile.Core;
using System.Threading.Tasks;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class SplashScreenFragment : ZalvoToFragment<SplashScreenFragment.IParent, SplashScreenViewModel>
    {
        public static SplashScreenFragment NewInstance()
        {
            return new SplashScreenFragment();
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to
            // container itself.
            return inflater.Inflate(Resource.Layout.fragment_splash_screen, container, false);
        }

        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Simulate fetching time
            await Task.Delay(1000);

            // Closed or recreated during the wait: the detached fragment moves on to nothing.
            if (!IsAdded)
            {
                return;
            }

            Parent.LaunchNextActivity();
        }

        public interface IParent
        {
            /// <summary>
            /// Called after each completed one-second wait; SplashScreenActivity starts the menu
            /// and finishes itself.
            /// </summary>
            void LaunchNextActivity();
        }
    }
}
