// Stand-in for XFramework.Droid.Utils, .IO, .Views and .ExtensionMethods: intents for the outside
// apps, toasts, the picked file's path, list holders, the persisted registry, files, the drawer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using XFramework.Core.Services;
using Uri = Android.Net.Uri;

namespace XFramework.Droid.Utils
{
    public static class ApplicationUtils
    {
        public static Context Context { get; set; }

        public static bool DeviceIsTablet => Host.Tablet;

        public static int ConvertDpToPixel(Context context, int dp) => (int)(dp * context.Resources.DisplayMetrics.Density);

        public static class Intents
        {
            public static void StartBrowserActivity(Context ctx, string url, Action<Context, Exception> onError = null)
                => Start(ctx, new Intent(Intent.ActionView, Uri.Parse(url)), onError);

            public static void StartGoogleMapActivity(Context ctx, string address, Action<Context, Exception> onError)
                => Start(ctx, new Intent(Intent.ActionView, Uri.Parse("geo:0,0?q=" + System.Uri.EscapeDataString(address))), onError);

            public static void StartEmailClientActivity(Context ctx, string email, int subjectResId, Action<Context, Exception> onError)
                => Start(ctx, new Intent(Intent.ActionSendto, Uri.Parse("mailto:" + email)).PutExtra(Intent.ExtraSubject, ctx?.GetString(subjectResId)), onError);

            public static void StartDialerActivity(Context ctx, string number, Action<Context, Exception> onError)
                => Start(ctx, new Intent(Intent.ActionDial, Uri.Parse("tel:" + number)), onError);

            public static void StartSkypeCallActivity(Context ctx, string user, Action<Context, Exception> onError)
                => Start(ctx, new Intent(Intent.ActionView, Uri.Parse("skype:" + user + "?call")), onError);

            static void Start(Context ctx, Intent intent, Action<Context, Exception> onError)
            {
                try
                {
                    ctx.StartActivity(intent);
                }
                catch (Exception e)
                {
                    onError?.Invoke(ctx, e);
                }
            }
        }
    }

    public static class DialogUtils
    {
        public static void ShowToast(Context ctx, int resId, ToastLength length) => Toast.MakeText(ctx, resId, length).Show();

        public static void ShowToast(Context ctx, string text, ToastLength length) => Toast.MakeText(ctx, text, length).Show();
    }

    public static class FileChooserUtils
    {
        /// <summary>The picked item's file path, for an OK result of the expected request; else null.</summary>
        public static string OnActivityResult(Context ctx, int expectedRequestCode, int requestCode, int resultCode, Intent data)
            => requestCode == expectedRequestCode && resultCode == (int)Result.Ok ? data?.Data?.Path : null;
    }

    public class ViewHolderWithPositionListener : RecyclerView.ViewHolder
    {
        public event Action<int> OnItemClick;

        public ViewHolderWithPositionListener(View itemView) : base(itemView)
        {
            itemView.Click += (sender, e) => OnItemClick?.Invoke(AdapterPosition);
        }
    }
}

namespace XFramework.Droid.IO
{
    /// <summary>Registries kept as JSON files in the app's files folder, so values outlive a restart.</summary>
    public class RegistryProvider : IRegistryProvider
    {
        readonly Context _context;

        public RegistryProvider(Context context)
        {
            _context = context;
        }

        public IRegistry GetRegistry(string name) => new Registry(Path.Combine(_context.FilesDir.AbsolutePath, name + ".json"));

        class Registry : IRegistry
        {
            readonly string _file;
            readonly JObject _values;
            JObject _pending;

            public Registry(string file)
            {
                _file = file;
                _values = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
            }

            public T Read<T>(string key, T defaultValue) => _values.TryGetValue(key, out var v) ? v.ToObject<T>() : defaultValue;

            public void Prepare() => _pending = new JObject();

            public void Put<T>(string key, T value) => _pending[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);

            public void Commit()
            {
                _values.Merge(_pending);
                File.WriteAllText(_file, _values.ToString());
            }

            public void Clear()
            {
                _values.RemoveAll();
                File.WriteAllText(_file, _values.ToString());
            }
        }
    }

    public class FileIO : IFileIO
    {
        public bool Exists(string path) => File.Exists(path) || Directory.Exists(path);

        public void CreateDirectory(string path) => Directory.CreateDirectory(path);

        public void Delete(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }

        public async Task WriteAllAsync(Stream stream, string path)
        {
            using var file = File.Create(path);
            await stream.CopyToAsync(file);
        }
    }

    public class Logger : ILogger
    {
    }
}

namespace XFramework.Droid.Views
{
    /// <summary>A panel at the bottom that opens over the screen and closes down.</summary>
    public class BottomDrawer : FrameLayout
    {
        public BottomDrawer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int DrawerCloseStartingY { get; set; }
        public float DrawerOpenAlpha { get; set; } = 1;
        public bool IsOpen { get; private set; }

        public event Action OnDrawerClose;

        public void Open()
        {
            IsOpen = true;
            Alpha = DrawerOpenAlpha;
        }

        /// <summary>OnDrawerClose follows every close, of an open drawer or not.</summary>
        public void Close()
        {
            IsOpen = false;
            Alpha = 1;
            OnDrawerClose?.Invoke();
        }

        public void Toggle()
        {
            if (IsOpen) Close();
            else Open();
        }

        protected override string State() => IsOpen ? " [open]" : " [closed]";
    }
}

namespace XFramework.Droid.ExtensionMethods
{
    public static class BundleExtensions
    {
        public static void PutObject(this Bundle bundle, string key, object value) => bundle.PutString(key, JsonConvert.SerializeObject(value));
    }
}
