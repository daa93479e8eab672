/*
 * Drives the main menu. Each button is wired either to a parent callback or to a browser URL, the
 * buttons flip in one after another on each resume, and a crossfading slideshow runs behind them.
 * On every resume, SetUpSlideShow cancels any earlier loop, loads image paths for the current
 * orientation, then starts StartSlideShow with a fresh token; OnStop cancels that token. The
 * slideshow stacks two ImageViews, fades the upper one in and out, and loads the next image into
 * whichever view is hidden.
 */
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Util;
using Milerel.ZalvoTo.Mobile.Core;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using XFramework.Core.Utils;
using XFramework.Droid.Utils;
using Object = Java.Lang.Object;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    /// <summary>
    /// Main menu screen. Catalogue, contacts and the car selector are handed to the hosting IParent; every other
    /// button opens a URL from the view model in a browser.
    /// </summary>
    public class MainMenuFragment : ZalvoToFragment<MainMenuFragment.IParent, MainMenuViewModel>, SlideShowModule.IGetImagesErrorHandler, INetworkErrorManager, MainMenuViewModel.IViewModelConfig
    {
        public interface IParent
        {
            void OnCatalogClick();

            void OnContactsClick();

            void OnCarSelectorClick();
        }

        /// <summary>
        /// The buttons are kept as fields so OnResume can reset and re-animate them.
        /// </summary>
        View _btnCatalog;
        View _btnContacts;
        View _btnCarSelector;
        View _btnSharePhoto;
        View _btnGoToWebsite;
        View _btnMakShops;
        View _btnWebConfigurator;

        ImageView _imgBelow;
        ImageView _imgAbove;

        /// <summary>
        /// This holds the source for the current slideshow loop and is shared by SetUpSlideShow and
        /// OnStop.
        /// </summary>
        CancellationTokenSource _ct;

        public static MainMenuFragment NewInstance() => new MainMenuFragment();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var res = inflater.Inflate(Resource.Layout.fragment_main_menu, container, false);
            // This fragment is passed in as the view model's config, which is how the view model
            // reads the locale.
            ViewModel.Initialize(this);
            var toolBar = res.FindViewById<Toolbar>(Resource.Id.my_toolbar);
            toolBar.SetNavigationIcon(Resource.Drawable.ic_zalvoto_logo_white);
            _imgBelow = res.FindViewById<ImageView>(Resource.Id.slideShowImgBelow);
            _imgAbove = res.FindViewById<ImageView>(Resource.Id.slideShowImgAbove);
            _btnWebConfigurator = res.FindViewById(Resource.Id.btn_web_configurator);
            _btnWebConfigurator.Click += (sender, e) =>
            {
                // ClickAnimation runs the action at once, so the browser opens immediately.
                ClickAnimation(sender, (s, evt) => OpenBrowser(ViewModel.WebConfiguratorUrl));
            };
            _btnCatalog = res.FindViewById(Resource.Id.btn_catalog);
            _btnCatalog.Click += (sender, e) =>
            {
                ClickAnimation(sender, (s, evt) => Parent.OnCatalogClick());
            };
            _btnMakShops = res.FindViewById(Resource.Id.btn_go_to_shop);
            _btnMakShops.Click += (sender, e) =>
            {
                ClickAnimation(sender, (s, evt) => OpenBrowser(ViewModel.MakShopsUrl));
            };
            _btnSharePhoto = res.FindViewById(Resource.Id.btn_get_photo);
            _btnSharePhoto.Click += (sender, e) =>
            {
                ClickAnimation(sender, (s, evt) => OpenBrowser(ViewModel.SharePhotoUrl));
            };
            _btnContacts = res.FindViewById(Resource.Id.btn_contacts);
            _btnContacts.Click += (sender, e) =>
            {
                ClickAnimation(sender, (s, evt) => Parent.OnContactsClick());
            };
            _btnCarSelector = res.FindViewById(Resource.Id.btn_car_selector);
            _btnCarSelector.Click += (sender, e) =>
            {
                ClickAnimation(sender, (s, evt) => Parent.OnCarSelectorClick());
            };
            _btnGoToWebsite = res.FindViewById(Resource.Id.btn_go_to_site);
            _btnGoToWebsite.Click += (sender, e) =>
            {
                // Unlike the other buttons, this one does not go through ClickAnimation.
                OpenBrowser(ViewModel.WebsiteUrl);
            };


            return res;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The slideshow is restarted on every resume, not only the first.
            SetUpSlideShow();

            // RotationY is cleared before each flip-in on rotationX. The delays step by 150 ms, so
            // the last button starts at 750 ms and settles at 1190 ms.
            _btnWebConfigurator.RotationY = 0;
            InitialAnimation(_btnWebConfigurator, 0);
            _btnCatalog.RotationY = 0;
            InitialAnimation(_btnCatalog, 150);
            _btnMakShops.RotationY = 0;
            InitialAnimation(_btnMakShops, 300);
            _btnSharePhoto.RotationY = 0;
            InitialAnimation(_btnSharePhoto, 450);
            _btnContacts.RotationY = 0;
            InitialAnimation(_btnContacts, 600);
            _btnCarSelector.RotationY = 0;
            InitialAnimation(_btnCarSelector, 750);
        }

        public override void OnStop()
        {
            base.OnStop();

            // Cancelling makes the pending Task.Delay throw, and the empty catch in StartSlideShow
            // ends the loop there.
            _ct?.Cancel();
        }

        private async  void StartSlideShow(CancellationToken ct)
        {
            try
            {
                // The counter is incremented before use, so the first pass has cycle 1 and takes
                // the odd branch.
                int cycle = 0;

                List<string> slides = ViewModel.ImagesPaths;

                // A null or empty list means no loop runs at all, and the images stay as they are.
                if (CollectionUtils.IsNullOrEmpty(slides))
                {
                    return;
                }

                while (!ct.IsCancellationRequested)
                {
                    cycle++;

                    // Even cycles fade the upper image out, revealing the lower one, then reload
                    // the now-hidden upper image. With 3 slides, cycle 1 loads slides[1] below,
                    // cycle 2 loads slides[2] above, and cycle 3 loads slides[0] below.
                    if (cycle % 2 == 0)
                    {
                        ObjectAnimator animAbove = ObjectAnimator.OfFloat(_imgAbove, "alpha", 1, 0);
                        animAbove.AnimationEnd += (sender, e) =>
                        {
                            // The handler reads cycle when the animation ends, not when it starts.
                            // The loop is waiting 6 s by then, so the value is still this cycle's.
                            // With 3 slides and cycle 2, it loads slides[2].
                            UiUtils.LoadFitImage(Activity, slides[cycle % slides.Count], _imgAbove);
                        };
                        animAbove.SetDuration(2000);
                        animAbove.Start();
                    }
                    else
                    {
                        // This animates _imgAbove from transparent to opaque, covering _imgBelow.
                        ObjectAnimator animBelow = ObjectAnimator.OfFloat(_imgAbove, "alpha", 0, 1);
                        animBelow.SetDuration(2000);
                        animBelow.Start();
                        // The lower image is swapped only after the fade has covered it, so the
                        // change is never visible.
                        await Task.Delay(2000, ct);
                        UiUtils.LoadFitImage(Activity, slides[cycle % slides.Count], _imgBelow);
                    }

                    // Odd cycles take about 8 s in all because of the extra 2 s wait; even cycles
                    // take 6 s, while their fade runs alongside.
                    await Task.Delay(6000, ct);
                }
            }
            catch { }
        }

        static void InitialAnimation(Object view, int delay)
        {
            // Each button turns from -90 to 0 degrees on the X axis over 440 ms.
            var anim = ObjectAnimator.OfFloat(view, "rotationX", -90, 0f);
            anim.SetDuration(440);
            anim.StartDelay = delay;
            anim.Start();
        }

        /// <summary>
        /// The view argument is ignored, and the callback is invoked right away with null sender
        /// and args.
        /// </summary>
        static void ClickAnimation(object @object, System.EventHandler onAnimationFinished)
        {
            onAnimationFinished(null, null);
        }

        async void SetUpSlideShow()
        {
            // The previous loop is cancelled before its source is replaced, so two loops never
            // keep running together.
            _ct?.Cancel();
            // The fresh source is created before the await, so an OnStop or a later resume during
            // the load cancels this loop before it starts.
            _ct = new CancellationTokenSource();
            var token = _ct.Token;

            // This fragment serves as the error handler, and the flag tells the view model whether
            // the device is in landscape.
            await ViewModel.GetImagesPaths(this, Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape, true);

            // This is not awaited; the async void loop runs on its own until its token is
            // cancelled.
            StartSlideShow(token);
        }

        void OpenBrowser(string url)
        {
            ApplicationUtils.Intents.StartBrowserActivity(Activity, url);
        }

        /// <summary>
        /// Returns the default locale's language code, for example "en".
        /// </summary>
        string MainMenuViewModel.IViewModelConfig.Locale() => Locale.Default.Language;
    }
}
