/*
 * Static helpers for the camera and external-storage write permissions. The Has* methods check
 * whether a permission is already granted. The Ask* methods start the system request, and the
 * result comes back to the activity's permission callback with the given requestCode.
 */
using Android;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;

namespace Milerel.ZalvoTo.Mobile.Droid.Source.Utils
{
    public static class PermissionsUtils
    {
        public static bool HasCameraPermission(Android.Content.Context ctx)
        {
            // True only when the permission is granted; any other result gives false.
            return ContextCompat.CheckSelfPermission(ctx, Manifest.Permission.Camera) == Permission.Granted;
        }

        public static bool HasWriteFilePermission(Android.Content.Context ctx)
        {
            return ContextCompat.CheckSelfPermission(ctx, Manifest.Permission.WriteExternalStorage) == Permission.Granted;
        }

        public static void AskCameraPermission(Activity activity, int requestCode)
        {
            // Returns at once; the outcome arrives later through the activity's callback.
            ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.Camera }, requestCode);
        }

        public static void AskWritePermission(Activity activity, int requestCode)
        {
            ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.WriteExternalStorage }, requestCode);
        }
    }
}
