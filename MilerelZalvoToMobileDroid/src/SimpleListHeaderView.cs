/*
 * A header row with a text label. The text constructor inflates listitem_simple_header into this
 * layout and sets its label. The two attribute-set constructors inflate nothing.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class SimpleListHeaderView : RelativeLayout
    {
        public SimpleListHeaderView(Context context, string text)
            : base(context)
        {
            Initialize(text);
        }

        public SimpleListHeaderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public SimpleListHeaderView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        private void Initialize(string text)
        {
            // Passing this as root attaches the inflated layout as a child, so the FindViewById
            // below searches it.
            var li = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            li.Inflate(Resource.Layout.listitem_simple_header, this);

            FindViewById<TextView>(Resource.Id.lbl_text).Text = text;
        }
    }
}
