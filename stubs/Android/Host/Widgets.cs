// Stand-in for Android.Widget, Android.Text and Android.Webkit: the widgets the app's layouts and
// code use, each keeping the state that the device's screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Text
{
    /// <summary>
    /// Carries no data in this stub, unlike Android's binding, whose arguments give the changed
    /// text, its start and the counts before and after.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        string _text = "";

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var text = (attrs as AttributeSet)?.Get("text");
            if (text != null) _text = text.StartsWith("@string/") ? Host.GetString(Host.Reference(text)) : text;
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs());
            }
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        /// <summary>As on Android, an id that is no string resource throws Resources.NotFoundException.</summary>
        public void SetText(int resId) => Text = Host.GetString(resId);

        protected override string State() => $" text=\"{_text}\"";
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var src = (attrs as AttributeSet)?.Get("src");
            if (src != null) Source = src;
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

        /// <summary>What is shown: "@drawable/NAME", a URL or a file: path; null when empty.</summary>
        public string Source { get; internal set; }

        public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable) => Source = drawable?.Source;

        public void SetImageResource(int resId) => Source = Host.ResourceName(resId).Kind == "Drawable" ? "@drawable/" + Host.ResourceName(resId).Name : null;

        /// <summary>
        /// Ignores the scale type in this stub, unlike Android, which keeps it and scales the drawn
        /// image by it.
        /// </summary>
        public void SetScaleType(ScaleType scaleType)
        {
        }

        public sealed class ScaleType
        {
            public static readonly ScaleType FitCenter = new ScaleType();
            public static readonly ScaleType FitXy = new ScaleType();
        }

        protected override string State() => Source == null ? "" : " src=" + Source;
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class SeekBar : ProgressBar
    {
        int _progress;

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var max = (attrs as AttributeSet)?.Get("max");
            if (max != null) Max = int.Parse(max);
        }

        /// <summary>
        /// Lowering Max leaves a higher Progress as it is in this stub, unlike Android, which cuts
        /// the progress down to the new max.
        /// </summary>
        public int Max { get; set; } = 100;

        /// <summary>Kept within 0..Max; a change raises ProgressChanged.</summary>
        public int Progress
        {
            get => _progress;
            set
            {
                value = Math.Clamp(value, 0, Max);
                if (value == _progress) return;
                _progress = value;
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(value));
            }
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Gives only the progress in this stub, unlike Android's binding, which also gives the
        /// SeekBar and whether the user made the change.
        /// </summary>
        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(int progress)
            {
                Progress = progress;
            }

            public int Progress { get; }
        }

        protected override string State() => $" progress={_progress}/{Max}";
    }

    public class CompoundButton : Button
    {
        bool _checked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _checked = (attrs as AttributeSet)?.Get("checked") == "true";
        }

        public bool Checked
        {
            get => _checked;
            set
            {
                if (value == _checked) return;
                _checked = value;
                if (value && Parent is RadioGroup group)
                    foreach (var other in group.Children.OfType<CompoundButton>().Where(b => b != this)) other.Checked = false;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// A click only ever checks the button in this stub, unlike Android, where a click toggles
        /// a CompoundButton and only a RadioButton stays checked.
        /// </summary>
        protected override void OnClick()
        {
            Checked = true;
            base.OnClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }

        protected override string State() => base.State() + (_checked ? " [checked]" : "");
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// An id of no child changes nothing here, -1 included, unlike Android, where -1 clears the
        /// group's selection.
        /// </summary>
        public void Check(int id)
        {
            var button = Children.OfType<CompoundButton>().FirstOrDefault(b => b.Id == id);
            if (button != null) button.Checked = true;
        }
    }

    /// <summary>
    /// A list that binds only its visible window of rows, as on a screen. A change of data lays the
    /// window out again on the next frame; scrolling moves it down.
    /// </summary>
    public abstract class ListWindow : ViewGroup
    {
        bool _layoutPending;

        protected ListWindow(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int FirstVisible { get; protected set; }
        protected abstract int VisibleCount { get; }
        protected abstract int ItemCount { get; }

        /// <summary>Binds the rows from FirstVisible on as the window's children.</summary>
        protected abstract void BindWindow();

        /// <summary>Lays the window out on the next frame, while the list is on a shown window.</summary>
        protected void RequestListLayout()
        {
            if (_layoutPending) return;
            _layoutPending = true;
            Host.MainLooper.PostFrame(() =>
            {
                _layoutPending = false;
                if (IsShown) LayoutWindow();
            });
        }

        void LayoutWindow()
        {
            FirstVisible = Math.Max(0, Math.Min(FirstVisible, ItemCount - VisibleCount));
            BindWindow();
        }

        public void ScrollDown()
        {
            FirstVisible += VisibleCount;
            LayoutWindow();
        }

        public View RowView(int position) => position >= FirstVisible && position - FirstVisible < Children.Count ? Children[position - FirstVisible] : null;

        protected override string State() => Children.Count == 0 ? " no rows" : $" rows {FirstVisible}-{FirstVisible + Children.Count - 1} of {ItemCount}";
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal event Action Changed;

        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract int Count { get; }

        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class AdapterView : ListWindow
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// A fixed eight rows in this stub; on Android the count depends on the list's height and
        /// row sizes.
        /// </summary>
        protected override int VisibleCount => 8;

        /// <summary>
        /// Gives only the position in this stub, unlike Android's binding, which also gives the
        /// parent, the row view and the id.
        /// </summary>
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        BaseAdapter _adapter;

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public BaseAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _adapter.Changed += RequestListLayout;
                RequestListLayout();
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        protected override int ItemCount => _adapter?.Count ?? 0;

        protected override void BindWindow()
        {
            var old = Children.ToList();
            RemoveAllViews();
            for (int i = 0; i < VisibleCount && FirstVisible + i < ItemCount; i++)
            {
                var position = FirstVisible + i;
                var row = _adapter.GetView(position, i < old.Count ? old[i] : null, this);
                AddView(row);
                row.Click -= RowClick;
                row.Click += RowClick;
            }
        }

        void RowClick(object sender, EventArgs e) => ItemClick?.Invoke(this, new ItemClickEventArgs(FirstVisible + Children.IndexOf((View)sender)));
    }
}

namespace Android.Webkit
{
    public class WebView : View
    {
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();

        public string Data { get; private set; }

        /// <summary>As Android's data: URL: base64 data is decoded; other data is percent-decoded and ends at a '#'.</summary>
        public void LoadData(string data, string mimeType, string encoding)
            => Data = encoding == "base64" ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data)) : Uri.UnescapeDataString(data.Split('#')[0]);

        protected override string State() => $" data=\"{Data}\"";
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
    }
}
