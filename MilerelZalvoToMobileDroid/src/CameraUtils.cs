/*
 * Starts the gallery picker or the camera for a photo and turns the returned activity result into
 * a local file path. The camera flow spans two calls: LaunchCameraIntent creates the target file
 * and remembers its path in static state, and HandleCameraActivityResult hands that path back when
 * the capture result arrives. A gallery result is resolved to a path through FileChooserUtils and
 * kept only if its extension is in AllowedExtensions.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using XFramework.Droid.Utils;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public static class CameraUtils
    {
        /// <summary>
        /// Public and mutable; each entry is compared case-insensitively with the picked file's
        /// extension.
        /// </summary>
        public static string[] AllowedExtensions = new [] { ".png", ".jpeg", ".jpg", ".gif" };

        public static void LaunchGalleryIntent(Activity activity, int requestCode)
        {
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            // The chooser lets the user pick which app supplies the image, and the result returns
            // to the activity under requestCode.
            activity.StartActivityForResult(Intent.CreateChooser(intent, "Select Picture"), requestCode);
        }

        public static string HandleGalleryActivityResult(int expectedResultCode, Context ctx, int requestCode, Result resultCode, Intent data)
        {
            // Both the result and the request code must match; anything else belongs to another
            // request and yields null.
            if (resultCode == Result.Ok && requestCode == expectedResultCode)
            {
                string path = FileChooserUtils.OnActivityResult(ctx, expectedResultCode, requestCode, (int)resultCode, data);
                string ext = System.IO.Path.GetExtension(path);
                
                // The extension match ignores case, so ".JPG" is taken; a path with no extension is
                // rejected.
                if (AllowedExtensions.All(ex => !string.Equals(ex, ext, StringComparison.OrdinalIgnoreCase)))
                {
                    Toasts.UnsupportedFormat(ctx);
                    return null;
                }

                return path;
            }
            return null;
        }

        /// <summary>
        /// Static and shared by every caller. A second launch overwrites the first path, and the
        /// value is not cleared after it is returned.
        /// </summary>
        private static string _currentCameraPath;

        public static void LaunchCameraIntent(Activity activity, int requestCode, int permissionRequestCode)
        {
            // Without the permission it is asked for and the camera waits: the reply relaunches it.
            if (!Source.Utils.PermissionsUtils.HasCameraPermission(activity))
            {
                Source.Utils.PermissionsUtils.AskCameraPermission(activity, permissionRequestCode);
                return;
            }
            // Photos go into a picFolder subdirectory of the public Pictures directory, which is
            // created if absent.
            string dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures) + "/picFolder/";
            new Java.IO.File(dir).Mkdirs();
            // The sortable "s" format gives a yyyy-MM-ddTHH:mm:ss stamp, so two shots in the same
            // second map to the same file name.
            string file = dir + DateTime.Now.ToString("s") + ".jpg";
            var newFile = new Java.IO.File(file);
            try { newFile.CreateNewFile(); }
            catch (Exception) { }


            //We need a content:// path
            var outputFileUri = FileProvider.GetUriForFile(activity, "aa", newFile);

            // We save the file for future use
            _currentCameraPath = file;

            // The camera app writes the full image to the content URI passed as ExtraOutput, so
            // the result intent carries no path.
            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, outputFileUri);
            activity.StartActivityForResult(intent, requestCode);
        }

        public static string HandleCameraActivityResult(int expectedResultCode, int requestCode, Result resultCode)
        {
            // The path stored at launch is returned; it is null if no camera launch happened in
            // this process.
            if (resultCode == Result.Ok && requestCode == expectedResultCode && !string.IsNullOrEmpty(_currentCameraPath))
            {
                return _currentCameraPath;
            }
            return null;
        }
    }
}
