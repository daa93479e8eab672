// Stand-in for Android.Content.Res, Android.Util and Android.Graphics: resources, the attributes a
// layout gives a view, typed arrays over the app's styleables, drawables and points.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Portrait = 1,
        Landscape = 2
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation => Host.Landscape ? Orientation.Landscape : Orientation.Portrait;
    }

    public class Resources : Java.Lang.Object
    {
        public Configuration Configuration => new Configuration();

        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    /// <summary>The values that a layout gives for a styleable's attributes, by attribute id.</summary>
    public class TypedArray : Java.Lang.Object
    {
        readonly string[] _values;

        internal TypedArray(Android.Util.AttributeSet attrs, int[] styleable)
        {
            _values = styleable.Select(id => attrs?.Get(Host.ResourceName(id).Name)).ToArray();
        }

        public bool HasValue(int index) => _values[index] != null;

        public string GetString(int index)
        {
            var v = _values[index];
            return v != null && v.StartsWith("@string/") ? Host.GetString(Host.Reference(v)) : v;
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int index) => new Android.Graphics.Drawables.Drawable(Host.Reference(_values[index]));

        public void Recycle()
        {
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    /// <summary>A layout element's attributes by local name ("id", "text", "xf_text", ...).</summary>
    public class AttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly Dictionary<string, string> _values;

        public AttributeSet(Dictionary<string, string> values)
        {
            _values = values;
        }

        public string Get(string name) => name != null && _values.TryGetValue(name, out var v) ? v : null;
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density => Host.Density;
    }
}

namespace Android.Graphics
{
    public class PointF : Java.Lang.Object
    {
        public PointF()
        {
        }

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>An image by its resource id, or by the URL or file it was loaded from.</summary>
    public class Drawable : Java.Lang.Object
    {
        public Drawable(int resourceId)
        {
            Source = "@drawable/" + Host.ResourceName(resourceId).Name;
        }

        public Drawable(string source)
        {
            Source = source;
        }

        public string Source { get; }

        public ConstantState GetConstantState() => new ConstantState(this);

        public class ConstantState : Java.Lang.Object
        {
            readonly Drawable _drawable;

            internal ConstantState(Drawable drawable)
            {
                _drawable = drawable;
            }

            public Drawable NewDrawable() => new Drawable(_drawable.Source);
        }
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    /// <summary>The app imports this namespace and calls none of it.</summary>
    public static class DrawableCompat
    {
    }
}
