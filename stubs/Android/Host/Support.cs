// Stand-in for the Android support libraries v4 and v7 (fragments, AppCompat, Toolbar,
// RecyclerView, permissions, FileProvider): called members, with the fragment lifecycle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        FragmentManager _childFragmentManager;

        public FragmentActivity Activity { get; internal set; }
        public Fragment ParentFragment { get; internal set; }
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public int Id { get; internal set; }
        internal int ContainerId { get; set; }
        internal bool Resumed { get; set; }
        public bool IsAdded { get; internal set; }
        public Android.Content.Res.Resources Resources => Activity.Resources;
        public FragmentManager ChildFragmentManager => _childFragmentManager ??= new FragmentManager(Activity, this);

        public string GetString(int resId) => Host.GetString(resId);

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        internal void Resume()
        {
            // Start and resume always run together here, and so do pause and stop. On Android a
            // fragment can be started without being resumed.
            if (Resumed) return;
            Resumed = true;
            OnStart();
            OnResume();
            _childFragmentManager?.DispatchResume();
        }

        internal void Pause()
        {
            if (!Resumed) return;
            Resumed = false;
            _childFragmentManager?.DispatchPause();
            OnPause();
            OnStop();
        }

        internal void Destroy()
        {
            Pause();
            _childFragmentManager?.DispatchDestroy();
            OnDestroyView();
            OnDestroy();
            IsAdded = false;
            View?.Parent?.RemoveView(View);
        }
    }

    public class DialogFragment : Fragment
    {
        Dialog _dialog;
        FragmentManager _manager;

        /// <summary>Adds the fragment to the manager with its view in a dialog window over the activity.</summary>
        public void Show(FragmentManager manager, string tag)
        {
            // The tag is ignored and the fragment is attached before Show returns. On Android,
            // Show commits a transaction that runs later.
            _manager = manager;
            _dialog = new Dialog(manager.Activity);
            _dialog.DismissEvent += (s, e) => _manager.Remove(this);
            manager.Attach(this, 0, _dialog.Window);
            _dialog.Show();
        }

        public void Dismiss() => _dialog?.Dismiss();
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> _fragments = new List<Fragment>();
        readonly Fragment _parent;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            Activity = activity;
            _parent = parent;
        }

        internal FragmentActivity Activity { get; }
        bool HostResumed => _parent?.Resumed ?? Activity.Resumed;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) => _fragments.LastOrDefault(f => f.Id == id || f.ContainerId == id);

        View Root => _parent?.View ?? Activity.Window;

        internal void Replace(int containerId, Fragment fragment)
        {
            foreach (var old in _fragments.Where(f => f.ContainerId == containerId).ToList()) Remove(old);
            Attach(fragment, containerId, (ViewGroup)Root.FindViewById(containerId));
        }

        internal void Remove(Fragment fragment)
        {
            if (_fragments.Remove(fragment)) fragment.Destroy();
        }

        /// <summary>Runs the fragment up to its view, and on to resumed when its host is.</summary>
        internal void Attach(Fragment fragment, int containerId, ViewGroup container)
        {
            fragment.ContainerId = containerId;
            var view = CreateView(fragment, container);
            if (view != null)
            {
                container.AddView(view);
                fragment.OnViewCreated(view, null);
            }
            if (HostResumed) fragment.Resume();
        }

        /// <summary>A &lt;fragment&gt; tag of a layout: added at once, its view returned for the layout.</summary>
        internal View AddInflated(Fragment fragment, int id, ViewGroup parent)
        {
            fragment.Id = id;
            var view = CreateView(fragment, parent);
            view.Id = id;
            fragment.OnViewCreated(view, null);
            return view;
        }

        View CreateView(Fragment fragment, ViewGroup container)
        {
            fragment.Activity = Activity;
            fragment.ParentFragment = _parent;
            fragment.IsAdded = true;
            _fragments.Add(fragment);
            fragment.OnCreate(null);
            return fragment.View = fragment.OnCreateView(new LayoutInflater(Activity) { Owner = fragment }, container, null);
        }

        internal void DispatchResume() => _fragments.ToList().ForEach(f => f.Resume());
        internal void DispatchPause() => _fragments.ToList().ForEach(f => f.Pause());
        internal void DispatchDestroy() => _fragments.ToList().ForEach(f => f.Destroy());
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        readonly List<Action> _ops = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            _ops.Add(() => _manager.Replace(containerViewId, fragment));
            return this;
        }

        /// <summary>As on Android, the transaction runs on the main loop's next turn.</summary>
        public int Commit()
        {
            Host.MainLooper.Post(_ => _ops.ForEach(op => op()), null);
            // This stub always returns 0. Android returns a negative number when the transaction
            // was not added to the back stack.
            return 0;
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager _fragmentManager;

        public FragmentManager SupportFragmentManager => _fragmentManager ??= new FragmentManager(this, null);
        internal bool Resumed { get; private set; }

        internal override void DispatchResume()
        {
            Resumed = true;
            SupportFragmentManager.DispatchResume();
        }

        internal override void DispatchPause()
        {
            Resumed = false;
            SupportFragmentManager.DispatchPause();
        }

        internal override void DispatchDestroy() => SupportFragmentManager.DispatchDestroy();
    }

    public static class ActivityCompat
    {
        /// <summary>The device asks; a user who taps Allow answers later, and the activity is told.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            // Every permission is granted on the next loop turn with no prompt, unlike Android,
            // where the user may deny it.
            Host.Print("permission asked: " + string.Join(", ", permissions) + " (allowed)");
            Host.MainLooper.Post(_ =>
            {
                foreach (var p in permissions) Host.GrantedPermissions.Add(p);
                activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray());
            }, null);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
            => Host.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
    }

    /// <summary>Gives content: URIs for files, for the authorities that the app's manifest declares.</summary>
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var manifest = XDocument.Load(Path.Combine(Host.ResourcesDir, "..", "AndroidManifest.xml"));
            XNamespace android = "http://schemas.android.com/apk/res/android";
            if (!manifest.Descendants("provider").Any(p => (string)p.Attribute(android + "authorities") == authority))
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            // The path after the authority is the file's path below the data directory, not a root
            // named in the provider's paths file as on Android. Files outside those roots are not
            // refused here, while Android throws for them.
            return Android.Net.Uri.Content("content://" + authority + "/" + Path.GetRelativePath(Host.DataDir, file.AbsolutePath), file.AbsolutePath);
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        readonly List<(int Id, string Title)> _menu = new List<(int, string)>();
        string _navigationIcon;

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Title { get; set; }
        public string Subtitle { get; set; }

        public void SetTitle(int resId) => Title = Host.GetString(resId);

        public void SetSubtitle(int resId) => Subtitle = Host.GetString(resId);

        public void SetNavigationIcon(int resId) => _navigationIcon = Host.ResourceName(resId).Name;

        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        /// <summary>Reads the items of Resources/menu/NAME.xml.</summary>
        public void InflateMenu(int resId)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var item in XDocument.Load(Host.ResourceFile(resId)).Descendants("item"))
            {
                var title = (string)item.Attribute(android + "title");
                _menu.Add((Host.Reference((string)item.Attribute(android + "id")), title.StartsWith("@") ? Host.GetString(Host.Reference(title)) : title));
            }
        }

        public bool HasMenuItem(int id) => _menu.Any(m => m.Id == id);

        public bool ClickNavigation()
        {
            NavigationClick?.Invoke(this, new NavigationClickEventArgs());
            return _navigationIcon != null;
        }

        public void ClickMenuItem(int id) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(new MenuItem(id)));

        protected override string State()
            => $" title=\"{Title}\"" + (Subtitle == null ? "" : $" subtitle=\"{Subtitle}\"") + (_navigationIcon == null ? "" : " nav=" + _navigationIcon)
               + (_menu.Count == 0 ? "" : " menu=[" + string.Join(", ", _menu.Select(m => Host.ResourceName(m.Id).Name + ":" + m.Title)) + "]");

        public class NavigationClickEventArgs : EventArgs
        {
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }

        class MenuItem : Java.Lang.Object, IMenuItem
        {
            public MenuItem(int id)
            {
                ItemId = id;
            }

            public int ItemId { get; }
        }
    }

    public class RecyclerView : ListWindow
    {
        readonly List<ViewHolder> _holders = new List<ViewHolder>();
        Adapter _adapter;
        LayoutManager _layoutManager;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool HasFixedSize { get; set; }

        public void SetLayoutManager(LayoutManager layout) => _layoutManager = layout;

        public void SetAdapter(Adapter adapter)
        {
            _adapter = adapter;
            // A null adapter throws here, while Android's SetAdapter accepts null.
            _adapter.Changed += RequestListLayout;
            RequestListLayout();
        }

        /// <summary>
        /// Without a layout manager six rows still show, while Android lays out no items until one
        /// is set.
        /// </summary>
        protected override int VisibleCount => _layoutManager?.VisibleItems ?? 6;
        protected override int ItemCount => _adapter?.ItemCount ?? 0;

        protected override void BindWindow()
        {
            RemoveAllViews();
            for (int i = 0; i < VisibleCount && FirstVisible + i < ItemCount; i++)
            {
                // The view type is always 0, unlike Android, which asks the adapter's
                // GetItemViewType.
                if (i == _holders.Count) _holders.Add(_adapter.OnCreateViewHolder(this, 0));
                var holder = _holders[i];
                holder.AdapterPosition = FirstVisible + i;
                _adapter.OnBindViewHolder(holder, holder.AdapterPosition);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal event Action Changed;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract int ItemCount { get; }

            public void NotifyDataSetChanged() => Changed?.Invoke();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal abstract int VisibleItems { get; }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        readonly int _orientation;

        /// <summary>
        /// reverseLayout is ignored and the count of visible items is fixed, unlike Android, which
        /// measures the items.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            _orientation = orientation;
        }

        /// <summary>Rows that fit the screen: four across, six down.</summary>
        internal override int VisibleItems => _orientation == Horizontal ? 4 : 6;
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        readonly int _spanCount;

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            _spanCount = spanCount;
        }

        /// <summary>
        /// Orientation is ignored, so the span count times four rows show either way.
        /// </summary>
        internal override int VisibleItems => _spanCount * 4;
    }
}
