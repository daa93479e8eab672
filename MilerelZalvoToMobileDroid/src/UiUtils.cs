/*
 * Loads images into ImageViews through one lazily built Picasso instance that downloads over an
 * OkHttp client with an on-disk cache. URLs, local paths and drawable resources are all scaled to
 * the target view. Optional callbacks report when a load ends or fails.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Graphics.Drawable;
using Android.Views;
using Android.Widget;
using Square.OkHttp;
using Square.Picasso;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public static class UiUtils
    {
        private static Picasso _picasso;

        private static Picasso SharedPicasso
        {
            get
            {
                // Built on first use and reused for every later load.
                if (_picasso == null)
                {
                    var client = new OkHttpClient();
                    // The HTTP cache lives in an "http" folder under the app cache directory,
                    // capped at 10 * 1024 * 1024 = 10,485,760 bytes.
                    var cache = new Cache(new Java.IO.File(Application.Context.CacheDir, "http"), 10 * 1024 * 1024);
                    client.SetCache(cache);
                    // A connection that takes longer than 20 seconds to open fails the load, which
                    // triggers the error drawable and callback.
                    client.SetConnectTimeout(20, Java.Util.Concurrent.TimeUnit.Seconds);
                    _picasso = new Picasso.Builder(Application.Context)
                       .Downloader(new OkHttpDownloader(client))
                       .Build();
                }
                return _picasso;
            }
        }

        public static void LoadFitImage(Context ctx, string url, ImageView img, bool showError = true)
        {
            // Anything not starting with "http" is treated as a local path, so "/sdcard/a.jpg"
            // becomes "file:/sdcard/a.jpg".
            if (!url.StartsWith("http", StringComparison.Ordinal))
            {
                url = "file:" + url;
            }
            var req = SharedPicasso.Load(url);
            if (showError)
            {
                req.Error(Resource.Drawable.error_image);
            }
            // Fit waits for the view's size. CenterCrop fills the view and crops the overflow,
            // unlike LoadImage's CenterInside, which shows the whole image.
            req.Fit().CenterCrop().Into(img);
        }

        public static void LoadImage(Context ctx, string url, ImageView img, Action finished = null, Action error = null)
        {
            // Missing callbacks are replaced with a no-op delegate, so Into always receives both
            // actions.
            SharedPicasso.Load(url)
                .Error(Resource.Drawable.error_image)
                .Fit()
                .CenterInside()
                .Into(img, finished ?? XFramework.Core.Utils.DelegateUtils.Void, error ?? XFramework.Core.Utils.DelegateUtils.Void);
        }

        /// <summary>
        /// Unlike the URL overload, no error drawable is set for resources.
        /// </summary>
        public static void LoadImage(Context ctx, int resourceId, ImageView img, Action finished = null, Action error = null)
        {
            SharedPicasso.Load(resourceId)
                .Fit()
                .CenterInside()
                .Into(img, finished ?? XFramework.Core.Utils.DelegateUtils.Void, error ?? XFramework.Core.Utils.DelegateUtils.Void);
        }
    }
}
