/*
 * Image view for one rim whose layout size follows two 0–based multipliers: size scales the height
 * from an 80 dp base, and angle narrows the width by the sine of an angle. The setters only change
 * LayoutParameters and position, so callers must call RequestLayout afterwards.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using AndroidImageView = Android.Widget.ImageView;
using XFramework.Droid.Utils;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class RimImageView : AndroidImageView
    {
        /// <summary>
        /// Pixel value of 80 dp, set by Initialize for every constructor.
        /// </summary>
        public int InitialDimension { get; private set; }
        public void Reset()
        {
            // Restores the base size and both multipliers directly, without the setters, so the
            // view's position is left as it was.
            LayoutParameters.Height = InitialDimension;
            LayoutParameters.Width = InitialDimension;
            
            _angleMultiplier = 50;
            _sizeMultiplier = 50;
            
            RequestLayout();
        }

        private int _angleMultiplier = 50;
        public int CurrentAngleMultiplier {
            get { return _angleMultiplier; }
            set {
                _angleMultiplier = value;
                
                var angleRadians = value * 3.1415f / 100f;

                // Width = sin(value × π / 100) × height. Example: 50 gives sin(π/2) = 1, so width
                // equals height; 25 with height 160 gives about 0.707 × 160 = 113.
                LayoutParameters.Width = (int)(Math.Sin(angleRadians) * LayoutParameters.Height);
            }
        }

        private int _sizeMultiplier = 50;
        public int CurrentSizeMultiplier {
            get { return _sizeMultiplier; }
            set {
                // Values of 5 or less are raised to 5, so the height never collapses to zero.
                if (value <= 5) value = 5;

                _sizeMultiplier = value;
                
                // Example: with InitialDimension 200, a value of 100 gives (2)^1.6 ≈ 3.03, so a
                // height of about 606; 50 gives exactly 200.
                var newHeight = (int) (Math.Pow(value/50f, 1.6f) * InitialDimension);

                var angleRadians = _angleMultiplier * 3.1415f / 100f;
                var newWidth = (int) (Math.Sin(angleRadians) * newHeight);

                // Width and Height are still the laid-out size from before this change; the later
                // SetX and SetY shift the view so its centre stays where it was.
                var oldCenterX = GetX() + Width/2; 
                var oldCenterY = GetY() + Height/2;

                LayoutParameters.Width = newWidth;
                LayoutParameters.Height = newHeight;

                var newCenterX = GetX() + newWidth/2;
                var newCenterY = GetY() + newHeight/2;

                SetX(GetX() - (newCenterX - oldCenterX));
                SetY(GetY() - (newCenterY - oldCenterY));
            }
        }

        public RimImageView(Context context) : base(context)
        {
            Initialize();
        }

        public RimImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public RimImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            InitialDimension = ApplicationUtils.ConvertDpToPixel(Context, 80);
        }
    }
}
