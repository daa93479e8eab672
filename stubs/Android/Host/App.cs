// Stand-in for Android.App, Android.Content, Android.OS, Android.Net and Android.Provider: the
// application, activities and their lifecycle, intents, bundles, contexts, alert dialogs and toasts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>Android's own resource ids.</summary>
    public class Resource
    {
        public class Id
        {
            public const int Content = 16908290;
            public const int Button1 = 16908313;
            public const int Message = 16908299;
            public const int Title = 16908310;
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";

        /// <summary>
        /// Only the layout inflater service is known; any other name gives null, while Android
        /// returns its system services by name.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? new LayoutInflater(this) : null;

        public Java.IO.File FilesDir => Folder("files");

        public Java.IO.File CacheDir => Folder("cache");

        static Java.IO.File Folder(string name)
        {
            var file = new Java.IO.File(Path.Combine(Host.DataDir, name));
            file.Mkdirs();
            return file;
        }

        public Android.Content.Res.Resources Resources => new Android.Content.Res.Resources();

        public string GetString(int resId) => Host.GetString(resId);

        public virtual void StartActivity(Intent intent) => Host.StartActivity(intent, this as Android.App.Activity, -1);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public Android.Content.Res.TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet attrs, int[] styleable)
            => new Android.Content.Res.TypedArray((Android.Util.AttributeSet)attrs, styleable);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Type Component { get; }
        public string Action { get; private set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; set; }
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetType(string type) { Type = type; return this; }

        public Intent PutExtra(string key, Java.Lang.Object value) { _extras[key] = value; return this; }

        public Intent PutExtra(string key, string value) { _extras[key] = value; return this; }

        public Java.Lang.Object GetParcelableExtra(string key) => _extras.TryGetValue(key, out var v) ? v as Java.Lang.Object : null;

        /// <summary>
        /// PutExtras replaces the bundle, and PutExtra values never appear in Extras; Android
        /// merges both into the one bundle that its Extras returns.
        /// </summary>
        public Intent PutExtras(Bundle extras) { Extras = extras; return this; }

        public static Intent CreateChooser(Intent target, string title)
            => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        public override string ToString()
            => string.Join(" ", new[] { "action=" + Action, Type == null ? null : "type=" + Type, Data == null ? null : "data=" + Data }
                .Concat(_extras.Select(e => $"{e.Key}={e.Value}")).Where(s => s != null));
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _uri;

        Uri(string uri, string path)
        {
            _uri = uri;
            Path = path;
        }

        /// <summary>The file a file: or FileProvider content: URI stands for.</summary>
        public string Path { get; }

        /// <summary>
        /// Path is set only for a file: URI here; Android's Uri gives the path part of any
        /// hierarchical URI, content: and http: included.
        /// </summary>
        public static Uri Parse(string uri) => new Uri(uri, uri.StartsWith("file:") ? uri.Substring(5) : null);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath, file.AbsolutePath);

        internal static Uri Content(string uri, string path) => new Uri(uri, path);

        public override string ToString() => _uri;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutInt(string key, int value) => _values[key] = value;

        /// <summary>
        /// A value of another type under the key throws InvalidCastException here, while Android's
        /// Bundle logs a warning and returns the default.
        /// </summary>
        public int GetInt(string key) => _values.TryGetValue(key, out var v) ? (int)v : 0;

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => _values.TryGetValue(key, out var v) ? (string)v : null;
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Host.DataDir, "sdcard", type));
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute
    {
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application : Context
    {
        public static Context Context => Host.Application;

        protected Application(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        bool _resumed;

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        /// <summary>The content root, android.R.id.content.</summary>
        public FrameLayout Window { get; private set; }
        public List<Dialog> Dialogs { get; } = new List<Dialog>();

        internal void PerformCreate()
        {
            Window = new FrameLayout(this) { Id = Android.Resource.Id.Content, Width = Host.ScreenWidth, Height = Host.ScreenHeight };
            // The saved state is always null, so an activity never gets a restore bundle, unlike
            // Android after a recreation.
            OnCreate(null);
        }

        internal void PerformResume()
        {
            if (_resumed || IsFinishing) return;
            _resumed = true;
            OnStart();
            OnResume();
            DispatchResume();
        }

        /// <summary>
        /// Pausing always stops too, and no OnRestart comes before the next OnStart; Android can
        /// pause without stopping and calls OnRestart when a stopped activity returns.
        /// </summary>
        internal void PerformPause()
        {
            if (!_resumed) return;
            _resumed = false;
            DispatchPause();
            OnPause();
            OnStop();
        }

        internal void PerformDestroy()
        {
            DispatchDestroy();
            OnDestroy();
        }

        internal virtual void DispatchResume() { }
        internal virtual void DispatchPause() { }
        internal virtual void DispatchDestroy() { }

        internal void DispatchActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            OnBackPressed();
            return true;
        }

        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Host.Finished(this);
        }

        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartActivity(intent, this, requestCode);
    }

    /// <summary>A window over the activity; the device shows and clicks the one in front.</summary>
    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            // A non-activity context falls back to the front activity; Android fails to show a
            // dialog built on an application context.
            Owner = context as Activity ?? Host.Current;
            Window = new FrameLayout(context) { Width = Host.ScreenWidth, Height = Host.ScreenHeight };
        }

        internal Activity Owner { get; }
        public FrameLayout Window { get; }
        public bool Cancelable { get; set; } = true;
        public event EventHandler DismissEvent;

        public void Show()
        {
            // A second Show adds the same dialog again; Android's Show does nothing more for a
            // dialog that is already showing.
            Owner.Dialogs.Add(this);
            Host.Print("dialog: " + Window.Describe().Trim());
        }

        public void Dismiss()
        {
            if (Owner.Dialogs.Remove(this)) DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    public class AlertDialog : Dialog
    {
        AlertDialog(Context context) : base(context)
        {
        }

        public class Builder
        {
            readonly Context _context;
            string _title, _message, _button;
            EventHandler<DialogClickEventArgs> _onClick;
            bool _cancelable = true;

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetTitle(int resId) { _title = Host.GetString(resId); return this; }

            public Builder SetMessage(int resId) { _message = Host.GetString(resId); return this; }

            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }

            public Builder SetPositiveButton(int resId, EventHandler<DialogClickEventArgs> onClick)
            {
                _button = Host.GetString(resId);
                _onClick = onClick;
                return this;
            }

            public AlertDialog Show()
            {
                var dialog = new AlertDialog(_context) { Cancelable = _cancelable };
                dialog.Window.AddView(new TextView(_context) { Id = Android.Resource.Id.Title, Text = _title });
                dialog.Window.AddView(new TextView(_context) { Id = Android.Resource.Id.Message, Text = _message });
                var button = new Button(_context) { Id = Android.Resource.Id.Button1, Text = _button };
                // The dialog is dismissed before the button's handler runs; Android's AlertDialog
                // calls the listener first and then dismisses.
                button.Click += (s, e) => { dialog.Dismiss(); _onClick?.Invoke(dialog, new DialogClickEventArgs()); };
                dialog.Window.AddView(button);
                dialog.Show();
                return dialog;
            }
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast : Java.Lang.Object
    {
        string _text;

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast { _text = text };

        public static Toast MakeText(Android.Content.Context context, int resId, ToastLength duration) => new Toast { _text = Host.GetString(resId) };

        public void Show() => Host.Print("toast: " + _text);
    }
}
