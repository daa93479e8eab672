/*
 * A list row with an icon and a text label. The constructor taking text and an icon resource
 * inflates listitem_simple into this layout and fills both views. The two attribute-set
 * constructors leave the row empty.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class SimpleListItemView : RelativeLayout
    {
        /// <summary>
        /// List item with icon
        /// </summary>
        public SimpleListItemView(Context context, string text, int iconResId)
            : base(context)
        {
            Initialize(text, iconResId);
        }

        public SimpleListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public SimpleListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// The layout must be inflated into this view before the two lookups, or FindViewById finds
        /// nothing.
        /// </summary>
        private void Initialize(string text, int iconResId)
        {
            var li = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            li.Inflate(Resource.Layout.listitem_simple, this);

            FindViewById<ImageView>(Resource.Id.img_icon).SetImageResource(iconResId);           
            FindViewById<TextView>(Resource.Id.lbl_text).Text = text;
        }
    }
}
