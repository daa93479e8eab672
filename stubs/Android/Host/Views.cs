// Stand-in for Android.Views and Android.Animation: views with readable state, view groups, the
// layout inflater over the app's Resources/layout files, touch and key events, menus, animators.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum Keycode
    {
        Back = 4
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        /// <summary>
        /// Both arguments are dropped, unlike Android's KeyEvent, which keeps the action and the
        /// key code.
        /// </summary>
        public KeyEvent(KeyEventActions action, Keycode code)
        {
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float _x, _y;

        public MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _x = x;
            _y = y;
        }

        public MotionEventActions Action { get; }

        public float GetX() => _x;

        public float GetY() => _y;
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        float _x, _y;
        IOnTouchListener _touchListener;

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public View(Context context)
        {
            Context = context;
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            // Only id, visibility and the layout width and height are read from the attributes.
            // Every other attribute that Android's View would apply is ignored.
            var a = attrs as AttributeSet;
            if (a == null) return;
            if (a.Get("id") != null) Id = Host.Reference(a.Get("id"));
            if (a.Get("visibility") != null) Visibility = Enum.Parse<ViewStates>(a.Get("visibility"), true);
            LayoutParameters = new ViewGroup.LayoutParams(Size(a.Get("layout_width")), Size(a.Get("layout_height")));
        }

        public View(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
        {
        }

        static int Size(string value) => value switch
        {
            null or "wrap_content" => ViewGroup.LayoutParams.WrapContent,
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            _ => (int)(float.Parse(value.Replace("dp", "").Replace("px", ""), CultureInfo.InvariantCulture) * (value.EndsWith("dp") ? Host.Density : 1))
        };

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public float Alpha { get; set; } = 1;
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        internal bool Moved { get; private set; }

        int? _width, _height;

        /// <summary>A fixed size, else the layout size, else the parent's for match_parent; wrap_content measures 0.</summary>
        public int Width
        {
            // Android gives 0 until a layout pass has run, but here the size comes from the layout
            // parameters at once.
            get => _width ?? (LayoutParameters.Width >= 0 ? LayoutParameters.Width : LayoutParameters.Width == ViewGroup.LayoutParams.MatchParent ? Parent?.Width ?? Host.ScreenWidth : 0);
            internal set => _width = value;
        }

        public int Height
        {
            get => _height ?? (LayoutParameters.Height >= 0 ? LayoutParameters.Height : LayoutParameters.Height == ViewGroup.LayoutParams.MatchParent ? Parent?.Height ?? Host.ScreenHeight : 0);
            internal set => _height = value;
        }

        public float GetX() => _x;

        public float GetY() => _y;

        public void SetX(float x) { _x = x; Moved = true; }

        public void SetY(float y) { _y = y; Moved = true; }

        /// <summary>
        /// Empty, so no measure or layout pass follows, unlike Android.
        /// </summary>
        public void RequestLayout()
        {
        }

        public event EventHandler Click;

        public void SetOnTouchListener(IOnTouchListener listener) => _touchListener = listener;

        public bool PerformClick()
        {
            OnClick();
            return Click != null;
        }

        protected virtual void OnClick() => Click?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Only the touch listener sees the event. Children and OnTouchEvent are never reached,
        /// unlike Android.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e) => _touchListener?.OnTouch(this, e) ?? false;

        /// <summary>Whether the view is in the window in front or under it: an activity's content or a shown dialog.</summary>
        public bool IsShown
        {
            get
            {
                var root = this;
                while (root.Parent != null) root = root.Parent;
                return Host.Activities.Any(a => a.Window == root || a.Dialogs.Any(d => d.Window == root));
            }
        }

        public View FindViewById(int id) => FindViewById<View>(id);

        public T FindViewById<T>(int id) where T : View => (T)Find(v => v.Id == id);

        public View Find(Func<View, bool> match) => match(this) ? this : (this as ViewGroup)?.Children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);

        /// <summary>What the device's screen shows of this view after its type and id.</summary>
        protected virtual string State() => "";

        public string Describe(int depth = 0)
        {
            var sb = new StringBuilder();
            var id = Host.ResourceName(Id).Name;
            sb.Append(new string(' ', depth * 2)).Append(GetType().Name);
            if (id != null) sb.Append(' ').Append(id);
            if (Visibility != ViewStates.Visible) sb.Append(" [").Append(Visibility.ToString().ToLowerInvariant()).Append(']');
            if (Alpha != 1) sb.Append(" alpha=").Append(Alpha.ToString(CultureInfo.InvariantCulture));
            if (Moved) sb.Append(FormattableString.Invariant($" at=({_x:0},{_y:0}) size={Width}x{Height}"));
            sb.Append(State()).Append('\n');
            if (Visibility != ViewStates.Gone && this is Android.Widget.ListWindow list)
            {
                // A row on one line: its views that have an id or a state.
                for (int i = 0; i < list.ChildCount; i++)
                    sb.Append(new string(' ', depth * 2 + 2)).Append("row ").Append(list.FirstVisible + i).Append(':')
                      .Append(string.Join(" |", list.GetChildAt(i).Describe().Split('\n').Select(l => l.Trim()).Where(l => l.Contains(' ')).Select(l => " " + l))).Append('\n');
            }
            else if (Visibility != ViewStates.Gone && this is ViewGroup g)
                foreach (var child in g.Children) sb.Append(child.Describe(depth + 1));
            return sb.ToString();
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public int ChildCount => Children.Count;

        public View GetChildAt(int index) => Children[index];

        public virtual void AddView(View child)
        {
            // A child that already has a parent is moved here, while Android's AddView throws in
            // that case.
            child.Parent?.Children.Remove(child);
            child.Parent = this;
            Children.Add(child);
        }

        public void RemoveView(View child)
        {
            if (Children.Remove(child)) child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in Children) child.Parent = null;
            Children.Clear();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    /// <summary>Builds views from Resources/layout/NAME.xml: Android widgets by tag, others by full class name.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        readonly Context _context;

        public LayoutInflater(Context context)
        {
            _context = context;
        }

        /// <summary>The fragment whose view is inflated: its child fragment manager takes &lt;fragment&gt; tags.</summary>
        public Android.Support.V4.App.Fragment Owner { get; set; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = Host.ResourceFile(resource) ?? throw new Android.Content.Res.Resources.NotFoundException("layout #0x" + resource.ToString("x"));
            var view = Create(XDocument.Load(file).Root, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Create(XElement element, ViewGroup parent)
        {
            var attrs = new AttributeSet(element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value));
            if (element.Name.LocalName == "fragment")
            {
                var fm = Owner?.ChildFragmentManager ?? ((Android.Support.V4.App.FragmentActivity)_context).SupportFragmentManager;
                var fragment = (Android.Support.V4.App.Fragment)Activator.CreateInstance(TypeOf(attrs.Get("name").Replace("com.google.", "")));
                return fm.AddInflated(fragment, Host.Reference(attrs.Get("id")), parent);
            }
            var type = TypeOf(element.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, _context, attrs);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements()) group.AddView(Create(child, group));
            }
            return view;
        }

        static Type TypeOf(string tag)
        {
            if (Types.TryGetValue(tag, out var type)) return type;
            var names = tag.Contains('.') ? new[] { tag } : new[] { "Android.Widget." + tag, "Android.Views." + tag, "Android.Webkit." + tag };
            type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => names.Contains(t.FullName, StringComparer.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("Error inflating class " + tag);
            return Types[tag] = type;
        }
    }
}

namespace Android.Animation
{
    /// <summary>Sets the property to its first value, then to its last once the delay and duration passed.</summary>
    public class ObjectAnimator : Java.Lang.Object
    {
        PropertyInfo _property;
        object _target;
        float[] _values;
        long _duration = 300;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
            => new ObjectAnimator { _target = target, _values = values, _property = target.GetType().GetProperty(char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1)) };

        public long StartDelay { get; set; }

        public event EventHandler AnimationEnd;

        public ObjectAnimator SetDuration(long duration)
        {
            _duration = duration;
            return this;
        }

        public async void Start()
        {
            if (StartDelay > 0) await Task.Delay((int)StartDelay);
            // No frames run between the first and last values, unlike Android's animator, which
            // interpolates over the duration.
            _property.SetValue(_target, _values.First());
            await Task.Delay((int)_duration);
            _property.SetValue(_target, _values.Last());
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
    }
}
