// Stand-in for the Android host itself: the main thread's loop, the activity stack, windows,
// resource lookup by the app's Resource class, and what the device prints. Not part of Android's API.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        static bool _done;

        /// <summary>Copies the app's ids into the libraries' Resource classes, once.</summary>
        public static void UpdateIdValues()
        {
            if (_done || Host.ResourceType == null) return;
            _done = true;
            Host.ResourceType.GetMethod("UpdateIdValues")?.Invoke(null, null);
        }
    }

    /// <summary>The main thread: one loop with a SynchronizationContext, as Android's Looper.</summary>
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<(Action Work, bool Counts)> _queue = new BlockingCollection<(Action, bool)>();
        public Thread Thread { get; }
        public DateTime LastWork { get; private set; } = DateTime.Now;

        public Looper()
        {
            WatchRequests();
            Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (work, counts) in _queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Host.Print("crash: " + e); }
                if (counts) LastWork = DateTime.Now;
            }
        }

        int _requests;

        /// <summary>HTTP requests under way, counted from System.Net.Http's diagnostic events.</summary>
        public bool Requesting => _requests > 0;

        void WatchRequests() => System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new Observer<System.Diagnostics.DiagnosticListener>(listener =>
        {
            if (listener.Name != "HttpHandlerDiagnosticListener") return;
            listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
            {
                if (e.Key.EndsWith("Out.Start")) Interlocked.Increment(ref _requests);
                if (e.Key.EndsWith("Out.Stop")) { Interlocked.Decrement(ref _requests); LastWork = DateTime.Now; }
            }));
        }));

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> _next;
            public Observer(Action<T> next) => _next = next;
            public void OnNext(T value) => _next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            LastWork = DateTime.Now;
            _queue.Add((() => d(state), true));
        }

        /// <summary>A screen frame's work (a list's layout pass) after 16 ms; it does not keep the device busy.</summary>
        public void PostFrame(Action work) => System.Threading.Tasks.Task.Delay(16).ContinueWith(_ => _queue.Add((work, false)));

        /// <summary>Runs work on the main thread and waits for it.</summary>
        public void Run(Action work)
        {
            if (Thread.CurrentThread == Thread) { work(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            _queue.Add((() => { try { work(); } catch (Exception e) { error = e; } finally { done.Set(); } }, true));
            done.Wait();
            if (error != null) throw new InvalidOperationException(error.Message, error);
        }
    }

    /// <summary>The device's state: options, the app's activities, windows and the outside apps.</summary>
    public static class Host
    {
        public static Looper MainLooper { get; private set; }
        public static Assembly AppAssembly { get; private set; }
        public static Type ResourceType { get; private set; }
        public static string DataDir { get; private set; }
        public static string Language { get; set; } = "en";
        public static bool Tablet { get; set; }
        public static bool Landscape { get; set; }
        public static float Density => 2f;
        public static int ScreenWidth => (Landscape ? 640 : 360) * (int)Density * (Tablet ? 2 : 1);
        public static int ScreenHeight => (Landscape ? 360 : 640) * (int)Density * (Tablet ? 2 : 1);
        public static Action<string> Output { get; set; } = Console.WriteLine;
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        public static Application Application { get; private set; }
        /// <summary>An app outside this one that is in front, started by an intent; null when the app is.</summary>
        public static Intent Outside { get; set; }
        public static (Activity Activity, int RequestCode)? PendingResult { get; set; }
        public static bool Ended { get; set; }

        public static void Print(string line)
        {
            Output?.Invoke(line);
        }

        /// <summary>Starts the app as Android does: the [Application] class, then the launcher activity.</summary>
        public static void Start(Assembly app, string dataDir)
        {
            AppAssembly = app;
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            ResourceType = app.GetTypes().First(t => t.Name == "Resource" && t.GetMethod("UpdateIdValues") != null);
            MainLooper = new Looper();
            var culture = new System.Globalization.CultureInfo(Language);
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
            MainLooper.Run(() =>
            {
                ResourceIdManager.UpdateIdValues();
                var appType = app.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
                Application = (Application)Activator.CreateInstance(appType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                    new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
                Application.OnCreate();
                var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                StartActivity(new Intent(Application, launcher), null, -1);
            });
        }

        public static Activity Current => Activities.LastOrDefault(a => !a.IsFinishing);

        /// <summary>App activities are created and brought to the front; other intents go to the outside apps.</summary>
        public static void StartActivity(Intent intent, Activity from, int requestCode)
        {
            if (intent.Component == null)
            {
                // As on Android for an app that declares the camera permission: no camera until it is granted.
                if (intent.Action == Android.Provider.MediaStore.ActionImageCapture && !GrantedPermissions.Contains(Android.Manifest.Permission.Camera))
                    throw new System.Security.SecurityException("Permission Denial: " + intent + " requires android.permission.CAMERA");
                Print("intent: " + intent + (requestCode >= 0 ? $" (for result {requestCode})" : ""));
                Outside = intent;
                if (requestCode >= 0 && from != null) PendingResult = (from, requestCode);
                from?.PerformPause();
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            var below = Current;
            Activities.Add(activity);
            below?.PerformPause();
            activity.PerformCreate();
            activity.PerformResume();
        }

        /// <summary>Ends a finished activity and resumes the one below; with none left the app has ended.</summary>
        public static void Finished(Activity activity)
        {
            MainLooper.Post(_ =>
            {
                if (!Activities.Contains(activity)) return;
                bool wasTop = Activities.Last() == activity;
                activity.PerformPause();
                activity.PerformDestroy();
                Activities.Remove(activity);
                if (Activities.Count == 0)
                {
                    Ended = true;
                    Print("app ended");
                }
                else if (wasTop && Outside == null)
                {
                    Current?.PerformResume();
                }
            }, null);
        }

        /// <summary>Back from an outside app, with or without a result for the activity that asked.</summary>
        public static void ReturnFromOutside(Result result, Intent data)
        {
            Outside = null;
            var pending = PendingResult;
            PendingResult = null;
            if (pending != null) pending.Value.Activity.DispatchActivityResult(pending.Value.RequestCode, result, data);
            Current?.PerformResume();
        }

        // Resource lookup through the app's Resource class: kind ("Id", "Layout", ...) and name.
        static readonly Dictionary<(string, string), int> Ids = new Dictionary<(string, string), int>();
        static readonly Dictionary<int, (string Kind, string Name)> Names = new Dictionary<int, (string, string)>();

        static void LoadIds()
        {
            if (Names.Count > 0) return;
            foreach (var resource in new[] { ResourceType, typeof(Android.Resource) })
                foreach (var kind in resource.GetNestedTypes())
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        // Android's own names as its layouts write them: android:id/button1.
                        var name = resource == ResourceType ? f.Name : f.Name.ToLowerInvariant();
                        var id = (int)f.GetValue(null);
                        Ids[(kind.Name, name)] = id;
                        if (kind.Name != "Styleable") Names.TryAdd(id, (kind.Name, name));
                    }
        }

        public static int ResourceId(string kind, string name)
        {
            LoadIds();
            return Ids.TryGetValue((kind, name), out var id) ? id : 0;
        }

        public static (string Kind, string Name) ResourceName(int id)
        {
            LoadIds();
            return Names.TryGetValue(id, out var n) ? n : (null, null);
        }

        /// <summary>A layout's "@kind/name" reference as its id: "@+id/x", "@string/x", "@drawable/x", "@android:id/x".</summary>
        public static int Reference(string value)
        {
            var parts = value.TrimStart('@', '+').Replace("android:", "").Split('/');
            var kind = parts[0] switch { "id" => "Id", "string" => "String", "drawable" => "Drawable", _ => parts[0] };
            return ResourceId(kind, parts[1]);
        }

        public static string ResourcesDir => Path.Combine(Path.GetDirectoryName(AppAssembly.Location), "Resources");

        public static string ResourceFile(int id)
        {
            var (kind, name) = ResourceName(id);
            var folder = kind?.ToLowerInvariant();
            if (folder == null || !Directory.Exists(Path.Combine(ResourcesDir, folder))) return null;
            return Directory.GetFiles(Path.Combine(ResourcesDir, folder), name + ".*").FirstOrDefault();
        }

        static Dictionary<string, string> _strings;

        public static string GetString(int id)
        {
            var (kind, name) = ResourceName(id);
            if (kind != "String") throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            if (_strings == null)
            {
                _strings = new Dictionary<string, string>();
                foreach (var values in new[] { "values", "values-" + Language })
                {
                    var file = Path.Combine(ResourcesDir, values, "strings.xml");
                    if (!File.Exists(file)) continue;
                    foreach (var e in System.Xml.Linq.XDocument.Load(file).Root.Elements("string"))
                        _strings[(string)e.Attribute("name")] = e.Value.Replace("\\'", "'").Replace("\\n", "\n");
                }
            }
            return _strings.TryGetValue(name, out var s) ? s : name;
        }

        /// <summary>The window in front: the top dialog of the current activity, else its content.</summary>
        public static View FrontWindow => Current == null ? null : (View)Current.Dialogs.LastOrDefault()?.Window ?? Current.Window;
    }
}
