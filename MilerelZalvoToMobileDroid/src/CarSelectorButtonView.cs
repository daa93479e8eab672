/*
 * A relative layout that inflates its own button layout into itself, then fills the label and icon
 * from the CarSelectorButton XML attributes given where it is declared; IsEnabled changes only how
 * it looks.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    /// <summary>
    /// Icon button with a label. IsEnabled only dims it: it stays clickable, so its owner can tell
    /// the user why nothing happens.
    /// </summary>
    public class CarSelectorButtonView : RelativeLayout
    {
        #region Variables

        private bool _isEnabled = true;

        #endregion

        #region Properties

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                // Only Alpha changes: false draws the whole button at 0.5 opacity and true
                // restores 1. No Enabled flag or click listener is touched.
                Alpha = value ? 1f : 0.5f;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// This (Context, IAttributeSet) constructor is the one layout inflation calls, and it is
        /// the only one, so the view is built from XML or with an attribute set.
        /// </summary>
        public CarSelectorButtonView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(attrs);
        }

        #endregion

        #region Methods

        protected void Initialize(IAttributeSet attrs)
        {
            var li = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Passing this as the root attaches the inflated views under this layout, so the
            // FindViewById calls below can find them.
            li.Inflate(Resource.Layout.carselectorbuttonview, this);

            var lblText = FindViewById<TextView>(Resource.Id.lbl_text);
            var imgImage = FindViewById<ImageView>(Resource.Id.img_image);

            Android.Content.Res.TypedArray a = null;
            try
            {
                a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.CarSelectorButton);

                // Each attribute is applied only when it is set in XML, so the inflated layout's
                // own text and image stay otherwise.
                if (a.HasValue(Resource.Styleable.CarSelectorButton_xf_text))
                {
                    lblText.Text = a.GetString(Resource.Styleable.CarSelectorButton_xf_text);
                }

                if (a.HasValue(Resource.Styleable.CarSelectorButton_xf_iconSrc))
                {
                    imgImage.SetImageDrawable(a.GetDrawable(Resource.Styleable.CarSelectorButton_xf_iconSrc));
                }
            }
            finally
            {
                if (a != null)
                {
                    // The TypedArray is recycled in finally even if reading an attribute throws,
                    // and it must not be read after this.
                    a.Recycle();
                }
            }
        }

        #endregion
    }
}
