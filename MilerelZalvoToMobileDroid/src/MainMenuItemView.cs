/*
 * A relative layout that inflates its item layout into itself and keeps references to its title,
 * secondary label, image and progress bar. It fills the title and icon from the MainMenuItem XML
 * attributes. Callers set Text, reach the image and secondary label directly, and switch Loading
 * while a picture is fetched.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    /// <summary>
    /// Picture with a title, a loading state and a secondary label, as the car selector shows its
    /// car.
    /// </summary>
    public class MainMenuItemView : RelativeLayout
    {
        #region Variables

        private TextView _lblText;
        private TextView _lblSecondaryText;
        private ImageView _imgImage;
        private ProgressBar _progressBar;

        #endregion

        #region Properties

        public string Text
        {
            get { return _lblText.Text; }
            set { _lblText.Text = value; }
        }

        /// <summary>
        /// Callers load pictures into this image view themselves, typically with Loading on until
        /// the load finishes.
        /// </summary>
        public ImageView ImageView
        {
            get { return _imgImage; }
        }

        public TextView LblSecondaryText
        {
            get { return _lblSecondaryText; }
        }

        /// <summary>
        /// While loading, the spinner shows in place of the picture.
        /// </summary>
        public bool Loading
        {
            // No separate flag is kept: the spinner's visibility is the loading state.
            get { return _progressBar.Visibility == ViewStates.Visible; }
            set
            {
                _progressBar.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                // Invisible rather than Gone keeps the image's space in the layout, so the item
                // doesn't change size while the spinner shows.
                _imgImage.Visibility = value ? ViewStates.Invisible : ViewStates.Visible;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The only constructor, matching the signature layout inflation uses, so the view is built
        /// from XML or with an attribute set.
        /// </summary>
        public MainMenuItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(attrs);
        }

        #endregion

        #region Methods

        protected void Initialize(IAttributeSet attrs)
        {
            var li = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Inflating with this as root puts the item layout's views under this layout, which
            // the lookups below depend on.
            li.Inflate(Resource.Layout.mainmenuitemview, this);

            // All four fields are set here, before any property can be used; Text and Loading
            // would fail on nulls otherwise.
            _lblText = FindViewById<TextView>(Resource.Id.lbl_text);
            _lblSecondaryText = FindViewById<TextView>(Resource.Id.lbl_secondary_text);
            _imgImage = FindViewById<ImageView>(Resource.Id.img_image);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.pBar);

            Android.Content.Res.TypedArray a = null;
            try
            {
                a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MainMenuItem);

                // An attribute that is not set in XML leaves the layout's own text or image in
                // place.
                if (a.HasValue(Resource.Styleable.MainMenuItem_xf_text))
                {
                    _lblText.Text = a.GetString(Resource.Styleable.MainMenuItem_xf_text);
                }

                if (a.HasValue(Resource.Styleable.MainMenuItem_xf_iconSrc))
                {
                    _imgImage.SetImageDrawable(a.GetDrawable(Resource.Styleable.MainMenuItem_xf_iconSrc));
                }
            }
            finally
            {
                if (a != null)
                {
                    // Recycled in finally so the TypedArray returns to the pool even when reading
                    // an attribute throws.
                    a.Recycle();
                }
            }
        }

        #endregion
    }
}
