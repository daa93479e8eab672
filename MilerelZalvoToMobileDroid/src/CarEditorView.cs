/*
 * Hosts a car-image editor in which two rim images can be dragged over an image container and
 * resized or tilted with two seek bars. Initialize inflates the layout, finds every child view and
 * wires the touch, seek bar, radio button and click handlers. A touch-down on a rim selects that
 * rim and loads its multipliers into the seek bars. Seek bar changes then go to the selected rim,
 * or to both rims when the "both" radio button is checked. ShowRim loads the same picture into
 * both rims and places them on its first call; reset puts them back at those positions.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using XFramework.Droid.Utils;
using AndroidImageView = Android.Widget.ImageView;
using Android.Graphics.Drawables;
using Square.Picasso;
using Milerel.ZalvoTo.Mobile.Core;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class CarEditorView : FrameLayout, View.IOnTouchListener
    {
        private TextView _lblText;
        private TextView _lblShowSettingsPanel;

        private AndroidImageView _imgImage;
        private ProgressBar _progressBar;
        private View _settingsPanel;

        private RimImageView _imgLeftRim;
        private RimImageView _imgRightRim;

        private RadioButton _rbLeft;
        private RadioButton _rbRight;
        private RadioButton _rbBoth;

        public SeekBar SbSize { get; private set; }
        public SeekBar SbAngle { get; private set; }

        public View ImageContainer { get; private set; }

        /// <summary>
        /// Resource id of the rim that seek bar changes apply to when "both" is not checked;
        /// compared against each rim view's Id.
        /// </summary>
        private int _selectedRimId;

        public string Text
        {
            get { return _lblText.Text; }
            set
            {
                // The setter ignores assignments made before the label has been found.
                if (_lblText != null) _lblText.Text = value;
            }
        }

        public TextView LblSecondaryText
        {
            get { return _lblShowSettingsPanel; }
        }

        public bool Loading
        {
            get { return _progressBar.Visibility == ViewStates.Visible; }

            set
            {
                // Repeated assignments of the same value do nothing.
                if (value == Loading) return;

                if (value)
                {
                    // The settings panel is hidden while loading but is not shown again when
                    // loading ends; it stays hidden until IsSettingsPanelVisible is set or the
                    // secondary label is tapped.
                    _settingsPanel.Visibility = ViewStates.Gone;
                    _progressBar.Visibility = ViewStates.Visible;
                    _lblText.Visibility = ViewStates.Invisible;
                    _imgImage.Visibility = ViewStates.Invisible;
                }
                else
                {
                    _progressBar.Visibility = ViewStates.Gone;
                    _lblText.Visibility = ViewStates.Visible;
                    _imgImage.Visibility = ViewStates.Visible;
                }
            }
        }

        public bool IsSettingsPanelVisible
        {
            get { return _settingsPanel.Visibility == ViewStates.Visible; }
            set { _settingsPanel.Visibility = value ? ViewStates.Visible : ViewStates.Gone; }
        }

        public AndroidImageView ImageView
        {
            get { return _imgImage; }
        }

        /// <summary>
        /// Last known position of whichever rim is being dragged; it is used for both rims.
        /// </summary>
        PointF StartPT = new PointF();
        /// <summary>
        /// Touch-down coordinates from MotionEvent.GetX/GetY, which are relative to the touched
        /// view; each Move subtracts them to get the drag offset.
        /// </summary>
        readonly PointF DownPT = new PointF();

        private bool _firstLoad = true;

        public CarEditorView(Context context) : base(context)
        {
            Initialize();
        }

        public CarEditorView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CarEditorView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
            (Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.car_editor_view_layout, this);

            _lblText = FindViewById<TextView>(Resource.Id.lblText);

            _imgImage = FindViewById<AndroidImageView>(Resource.Id.img_image);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.pBar);
            _lblShowSettingsPanel = FindViewById<TextView>(Resource.Id.lblShowSettingPanel);
            _settingsPanel = FindViewById(Resource.Id.settingsPanel);
            _rbLeft = FindViewById<RadioButton>(Resource.Id.rbLeft);
            _rbRight = FindViewById<RadioButton>(Resource.Id.rbRight);
            _rbBoth = FindViewById<RadioButton>(Resource.Id.rbBoth);

            _imgLeftRim = FindViewById<RimImageView>(Resource.Id.imgLeftRim);
            _imgLeftRim.SetOnTouchListener(this);
            _imgLeftRim.SetScaleType(AndroidImageView.ScaleType.FitXy);
            _imgRightRim = FindViewById<RimImageView>(Resource.Id.imgRightRim);
            _imgRightRim.SetOnTouchListener(this);
            _imgRightRim.SetScaleType(AndroidImageView.ScaleType.FitXy);

            SbSize = FindViewById<SeekBar>(Resource.Id.sbSize);
            SbSize.Progress = SbSize.Max / 2;
            // Handlers are attached before SetRimAsSelected below, so the progress values it
            // assigns can already reach the selected rim.
            SbSize.ProgressChanged += CarEditorView_SbSize_ProgressChanged;
            SbAngle = FindViewById<SeekBar>(Resource.Id.sbAngle);
            SbAngle.Progress = SbAngle.Max / 2;
            SbAngle.ProgressChanged += CarEditorView_SbAngle_ProgressChanged;

            ImageContainer = FindViewById(Resource.Id.imageContainer);

            _selectedRimId = Resource.Id.imgLeftRim;
            SetRimAsSelected(true, true);

            FindViewById(Resource.Id.lblReset).Click += LblReset_Click;
            _lblShowSettingsPanel.Click += LblText_Click;
            _rbLeft.CheckedChange += (sender, e) => { if (e.IsChecked) SetRimAsSelected(true, false); };
            _rbRight.CheckedChange += (sender, e) => { if (e.IsChecked) SetRimAsSelected(false, false); };
        }

        /// <summary>
        /// Shared by both rim views. Returning true for every action consumes the gesture, so Move
        /// and Up keep arriving after Down.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Move:
                    // Example: StartPT (100, 50), down at (20, 20), move at (5, 40) gives an
                    // offset of (-15, 20) and a new position of (85, 70).
                    var PtMove = new PointF(e.GetX() - DownPT.X, e.GetY() - DownPT.Y);
                    var xPos = StartPT.X + PtMove.X;
                    // The position is only clamped at zero, which keeps the rim from passing the
                    // container's left or top edge.
                    if (xPos < 0) xPos = 0;

                    var yPos = StartPT.Y + PtMove.Y;
                    if (yPos < 0) yPos = 0;

                    // Both rims are dimmed while either one is dragged; Up restores full opacity.
                    _imgLeftRim.Alpha = .5f;
                    _imgRightRim.Alpha = .5f;

                    v.SetX(xPos);
                    v.SetY(yPos);

                    // Read back from the view rather than from xPos so the next move starts
                    // from where the view actually is.
                    StartPT = new PointF(v.GetX(), v.GetY());
                    break;

                case MotionEventActions.Down:
                    DownPT.X = e.GetX();
                    DownPT.Y = e.GetY();

                    StartPT = new PointF(v.GetX(), v.GetY());

                    // The default checkRadioButton is used, so the radio group follows the touched
                    // rim, and a checked "both" button is switched to left or right.
                    SetRimAsSelected(v.Id == Resource.Id.imgLeftRim);

                    break;

                case MotionEventActions.Up:
                    _imgLeftRim.Alpha = 1;
                    _imgRightRim.Alpha = 1;

                    break;

                default: break;
            }

            return true;
        }

        /// <summary>
        /// checkRadioButton is false when the call comes from a radio button's own CheckedChange,
        /// so the group is not set again from inside its own event.
        /// </summary>
        private void SetRimAsSelected(bool isLeft, bool checkRadioButton = true)
        {
            // This is set before the progress values below, because assigning Progress can raise
            // ProgressChanged, and that handler writes to whichever rim _selectedRimId names at
            // that moment.
            _selectedRimId = isLeft ? _imgLeftRim.Id : _imgRightRim.Id;

            var rim = isLeft ? _imgLeftRim : _imgRightRim;

            SbSize.Progress = rim.CurrentSizeMultiplier;
            SbAngle.Progress = rim.CurrentAngleMultiplier;

            if (checkRadioButton) FindViewById<RadioGroup>(Resource.Id.rgLRStatus).Check(isLeft ? _rbLeft.Id : _rbRight.Id);
        }

        private void LblText_Click(object sender, EventArgs e)
        {
            IsSettingsPanelVisible = !IsSettingsPanelVisible;
        }

        private void LblReset_Click(object sender, EventArgs e)
        {
            // Positions come from InitialDimension rather than the current size, so they match the
            // size Reset restores. The midpoint progress values assigned afterwards pass through
            // the change handlers to the selected rim, or to both rims.
            SetInitialRimsPosition();
            _imgLeftRim.Reset();
            _imgRightRim.Reset();

            SbSize.Progress = SbSize.Max / 2;
            SbAngle.Progress = SbAngle.Max / 2;
        }

        /// <summary>
        /// RequestLayout is needed because RimImageView changes its LayoutParameters directly and
        /// does not request a new layout itself.
        /// </summary>
        private void CarEditorView_SbSize_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (_rbBoth.Checked)
            {
                _imgLeftRim.CurrentSizeMultiplier = e.Progress;
                _imgLeftRim.RequestLayout();

                _imgRightRim.CurrentSizeMultiplier = e.Progress;
                _imgRightRim.RequestLayout();
            }
            else
            {
                var rim = _selectedRimId == _imgLeftRim.Id ? _imgLeftRim : _imgRightRim;

                rim.CurrentSizeMultiplier = e.Progress;

                rim.RequestLayout();
            }
        }

        private void CarEditorView_SbAngle_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (_rbBoth.Checked)
            {
                _imgLeftRim.CurrentAngleMultiplier = e.Progress;
                _imgLeftRim.RequestLayout();

                _imgRightRim.CurrentAngleMultiplier = e.Progress;
                _imgRightRim.RequestLayout();
            }
            else
            {
                var rim = _selectedRimId == _imgLeftRim.Id ? _imgLeftRim : _imgRightRim;

                rim.CurrentAngleMultiplier = e.Progress;

                rim.RequestLayout();
            }
        }

        public void ShowRim(Rim rim, Drawable drawable = null)
        {
            // The rims are placed on the first call rather than in Initialize, because the
            // container's Width and Height are only known after it has been laid out.
            if (_firstLoad)
            {
                _firstLoad = false;
                SetInitialRimsPosition();
            }

            if (drawable == null)
            {
                UiUtils.LoadImage(Context, rim.Url, _imgLeftRim);
                UiUtils.LoadImage(Context, rim.Url, _imgRightRim);
            }
            else
            {
                // Each rim gets its own Drawable built from the shared constant state, so the two
                // views do not share one Drawable instance and its bounds.
                _imgLeftRim.SetImageDrawable(drawable.GetConstantState().NewDrawable());
                _imgRightRim.SetImageDrawable(drawable.GetConstantState().NewDrawable());
            }
        }

        private void SetInitialRimsPosition()
        {
            // Both rims start at the same InitialDimension, so one value serves for both. Example:
            // container 1000 x 600 with rimSize 200 puts the left rim at (200, 200) and the right
            // rim at (600, 200), that is, at a quarter and at three quarters of the free width,
            // centred vertically.
            var rimSize = _imgRightRim.InitialDimension;
            var conWidth = ImageContainer.Width;
            var conHeight = ImageContainer.Height;

            _imgLeftRim.SetX((conWidth - rimSize) * 0.25f);
            _imgLeftRim.SetY((conHeight - rimSize) * 0.5f);

            _imgRightRim.SetX((conWidth - rimSize) * 0.75f);
            _imgRightRim.SetY((conHeight - rimSize) * 0.5f);
        }
    }
}
