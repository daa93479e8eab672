/*
 * Lets the user choose a car picture from the gallery, the camera or a search dialog, shows it,
 * and enables going on to the configurator once a car is displayed. The view model is initialized
 * with this fragment as its IViewModelConfig, through which it asks for a car to be shown. When no
 * car is current, a tutorial image and title take its place. An optional bottom drawer opens
 * shortly after the view is created and closes on Back or after a search result.
 */
using System;
using System.Threading.Tasks;
using Milerel.ZalvoTo.Mobile.Core;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using XFramework.Core;
using XFramework.Droid.Utils;
using XFramework.Droid.Views;
using File = Java.IO.File;
using Path = System.IO.Path;
using Environment = Android.OS.Environment;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class CarSelectorFragment : ZalvoToFragment<CarSelectorFragment.IParent, CarSelectorViewModel>, CarSelectorViewModel.IViewModelConfig, SearchCarFragment.IParent
    {
        public interface IParent
        {
            void OnBackClick();
            void GoToCarConfigurator(Car selectedCar);
        }

        /// <summary>
        /// These codes let the camera, camera-permission and gallery results be told apart when
        /// they come back.
        /// </summary>
        public const int CameraIntentRequestCode = 3234;
        public const int CameraPermissionIntentRequestCode = 4562;
        public const int GalleryIntentRequestCode = 1234;

        public static CarSelectorFragment NewInstance()
        {
            return new CarSelectorFragment();
        }

        private MainMenuItemView _imgCar;
        private BottomDrawer _bottomDrawer;
        /// <summary>
        /// Set by OpenDrawer so that the close it triggers turns into a single reopen.
        /// </summary>
        private bool forceOpen;
        private CarSelectorButtonView _btnGoToCarConfigurator;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.fragment_main_car_selector, container, false);

            // Done before any views are wired, so the view model has its display callback from the
            // start.
            ViewModel.Initialize(this);

            var toolbar = v.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitle(Resource.String.menu_car_selector_title);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_24dp);
            toolbar.NavigationClick += (sender, e) => Parent.OnBackClick();
            toolbar.MenuItemClick += Toolbar_MenuItemClick;
            toolbar.InflateMenu(Resource.Menu.main_car_selector);

            _imgCar = v.FindViewById<MainMenuItemView>(Resource.Id.imgCar);
            // Loading stays on until OnResume starts an image load and that load finishes or
            // fails.
            _imgCar.Loading = true;
            _imgCar.ImageView.SetScaleType(ImageView.ScaleType.FitCenter);

            v.FindViewById(Resource.Id.btnGallery).Click += (sender, e) =>
            {
                CameraUtils.LaunchGalleryIntent(Activity, GalleryIntentRequestCode);
            };

            v.FindViewById(Resource.Id.btnTakePicture).Click += (sender, e) =>
            {
                CameraUtils.LaunchCameraIntent(Activity, CameraIntentRequestCode, CameraPermissionIntentRequestCode);
            };

            v.FindViewById(Resource.Id.btnSearch).Click += (sender, e) =>
            {
                SearchCarFragment.NewInstance().Show(ChildFragmentManager, null);
            };

            _btnGoToCarConfigurator = v.FindViewById<CarSelectorButtonView>(Resource.Id.btnGoToCarConfigurator);
            // Disabled until a car is displayed. A click on the disabled button still arrives here
            // and shows a toast instead of navigating.
            _btnGoToCarConfigurator.IsEnabled = false;
            _btnGoToCarConfigurator.Click += (sender, e) =>
            {
                if (_btnGoToCarConfigurator.IsEnabled)
                {
                    Parent.GoToCarConfigurator(ViewModel.CurrentCar);
                }
                else
                {
                    Toasts.LoadACarFirst(Activity);
                }
            };


            _bottomDrawer = v.FindViewById<BottomDrawer>(Resource.Id.brBottomDrawer);
            // The drawer is optional in the layout, so every later use checks it for null.
            if (_bottomDrawer != null)
            {
                _bottomDrawer.DrawerCloseStartingY = 0;
                _bottomDrawer.DrawerOpenAlpha = .9f;
                v.FindViewById(Resource.Id.btnDrawerOpenClose).Click += (sender, e) =>
                {
                    _bottomDrawer.Toggle();
                };
                // A forced open works as close-then-reopen: this handler reopens the drawer and
                // clears the flag, so ordinary closes are left alone.
                _bottomDrawer.OnDrawerClose += () =>
                {
                    if (forceOpen)
                    {
                        _bottomDrawer.Open();
                        forceOpen = false;
                    }
                };
            }



            return v;
        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            // Returning true marks the Back press as consumed by closing the drawer; any other
            // key, or a closed drawer, returns false.
            if (keyCode == Keycode.Back)
            {
                if (_bottomDrawer != null && _bottomDrawer.IsOpen)
                {
                    _bottomDrawer.Close();
                    return true;
                }
            }
            return false;
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (_bottomDrawer != null)
            {
                // The drawer opens 300 ms after the view is created. The method is async void, so
                // nothing waits for this.
                await Task.Delay(300);
                _bottomDrawer.Open();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so the current car, or the tutorial if none is chosen, is
            // reloaded each time the fragment comes back.
            if (ViewModel.CurrentCar != null)
            {
                DisplayCarOrResource(ViewModel.CurrentCar);
            }
            else
            {
                DisplayTutorial();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // The camera is relaunched once the permission is granted; a denial leaves it closed.
            if (requestCode == CameraPermissionIntentRequestCode && Source.Utils.PermissionsUtils.HasCameraPermission(Activity))
            {
                CameraUtils.LaunchCameraIntent(Activity, CameraIntentRequestCode, CameraPermissionIntentRequestCode);
            }
        }

        /// <summary>
        /// Closes the drawer with forceOpen set, so the close handler opens it again.
        /// </summary>
        public void OpenDrawer()
        {
            if (_bottomDrawer != null)
            {
                forceOpen = true;
                _bottomDrawer.Close();
            }
        }

        private void Toolbar_MenuItemClick(object sender, Android.Support.V7.Widget.Toolbar.MenuItemClickEventArgs e)
        {
            if (e.Item.ItemId == Resource.Id.action_help)
            {
                DisplayTutorial();
            }
        }

        public void SetImageFromUri(string path)
        {
            // The file name becomes the car name, and the "file:" prefix turns the path into a URI
            // the image loader can read.
            var car = new Car(Path.GetFileName(path), "file:" + path);
            ViewModel.SelectCar(car);
        }

        private void DisplayTutorial()
        {
            DisplayCarOrResource(null, Resource.Drawable.tutorial, GetString(Resource.String.instructions_title));
        }

        private void DisplayCarOrResource(Car car, int? resourceId = null, string name = null)
        {
            System.GC.Collect();

            _imgCar.Loading = true;
            // For the tutorial the explicit name is used; for a car, the car's own name is shown.
            _imgCar.Text = name ?? car.Name;
            // Only a real car enables the configurator button, so the tutorial leaves it disabled.
            _btnGoToCarConfigurator.IsEnabled = car != null;
            // A resource id means a bundled drawable; otherwise the car's URL is loaded.
            if (!resourceId.HasValue)
            {
                UiUtils.LoadImage(Activity, car.Url, _imgCar.ImageView, ImageLoaded, ErrorDownloadingImage);
            }
            else
            {
                UiUtils.LoadImage(Activity, resourceId.Value, _imgCar.ImageView, ImageLoaded, ErrorDownloadingImage);
            }
            _imgCar.LblSecondaryText.Visibility = ViewStates.Visible;
        }

        #region CarSelectorViewModel.IViewModelConfig implementation

        void CarSelectorViewModel.IViewModelConfig.DisplayCar(Car car)
        {
            DisplayCarOrResource(car);
        }

        #endregion

        #region SearchCarFragment.IParent implementation

        /// <summary>
        /// A search result goes through the view model like any other selection, and then the
        /// drawer is closed.
        /// </summary>
        void SearchCarFragment.IParent.ResultSelected(Car car)
        {
            ViewModel.SelectCar(car);
            if (_bottomDrawer != null)
            {
                _bottomDrawer.Close();
            }
        }

        #endregion

        private void ImageLoaded()
        {
            _imgCar.Loading = false;
        }

        /// <summary>
        /// A failed load still ends the loading state. For URL loads, UiUtils shows its error
        /// drawable in place of the picture.
        /// </summary>
        private void ErrorDownloadingImage()
        {
            ImageLoaded();
        }
    }
}
