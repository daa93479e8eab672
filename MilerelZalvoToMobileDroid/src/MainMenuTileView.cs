/*
 * Custom tile view that inflates a layout holding a label and an image into itself, then fills
 * them from XML attributes. Every constructor calls Initialize, which inflates the layout, looks
 * up both child views and, when an attribute set is given, reads a text and an icon from the
 * MainMenuTile styleable. After construction, the Text property updates or hides the label, and
 * ImageView lets calling code set the picture directly.
 */
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class MainMenuTileView : RelativeLayout
    {
        #region Variables

        private TextView _lblText;
        private ImageView _imgImage;

        #endregion

        #region Properties

        /// <summary>
        /// Before Initialize has found the label, the setter does nothing. An empty or null value
        /// hides the label and leaves its previous text in place.
        /// </summary>
        public string Text
        {
            get
            {
                // Unlike the setter, the getter has no null check, and it returns the label's
                // stored text even while the label is hidden.
                return _lblText.Text;
            }
            set
            {
                if (_lblText == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(value))
                {
                    _lblText.Visibility = ViewStates.Gone;
                    return;
                }
                else
                {
                    _lblText.Text = value;
                    // Visibility is restored here because an earlier empty value, or a missing
                    // text attribute at inflation, may have left the label Gone.
                    _lblText.Visibility = ViewStates.Visible;
                }
            }
        }

        public ImageView ImageView
        {
            get
            {
                return _imgImage;
            }
        }

        #endregion

        #region Constructor

        public MainMenuTileView(Context context)
            : base(context)
        {
            // Tiles built in code pass null, so no attributes are read and the label keeps
            // whatever text and visibility the layout gives it until Text is set.
            Initialize(null);
        }

        public MainMenuTileView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(attrs);
        }

        public MainMenuTileView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(attrs);
        }

        #endregion

        #region Methods

        protected void Initialize(IAttributeSet attrs)
        {
            var li = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Passing this as the root attaches the layout's children directly to this view, which
            // is why the FindViewById calls below can find them.
            li.Inflate(Resource.Layout.mainmenutileview, this);

            _lblText = FindViewById<TextView>(Resource.Id.lbl_text);
            _imgImage = FindViewById<ImageView>(Resource.Id.img_image);

            if (attrs != null)
            {
                Android.Content.Res.TypedArray a = null;

                // The typed array must be recycled even if reading an attribute throws, which is
                // why the finally block runs when it was obtained.
                try
                {
                    a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MainMenuTile);

                    if (a.HasValue(Resource.Styleable.MainMenuTile_xf_text))
                    {
                        _lblText.Text = a.GetString(Resource.Styleable.MainMenuTile_xf_text);
                    }
                    else
                    {
                        // With no text attribute, the label is Gone so the icon takes the whole
                        // tile.
                        _lblText.Visibility = ViewStates.Gone;
                    }

                    // With no icon attribute, the image keeps whatever the inflated layout gives
                    // it.
                    if (a.HasValue(Resource.Styleable.MainMenuTile_xf_iconSrc))
                    {
                        _imgImage.SetImageDrawable(a.GetDrawable(Resource.Styleable.MainMenuTile_xf_iconSrc));
                    }
                }
                finally
                {
                    if (a != null)
                    {
                        a.Recycle();
                    }

                }
            }
        }

        #endregion
    }
}
