/*
 * Hosts RimImageExplorerFragment as its only content. StartNew puts the paint's image url and name
 * into intent extras. OnCreate passes them to the fragment, and the fragment's back request closes
 * the activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Milerel.ZalvoTo.Mobile.Core;
using XFramework.Core.Utils;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    [Activity]
    public class RimImageExplorerActivity : ZalvoToActivity, RimImageExplorerFragment.IParent
    {
        #region Methods

        /// <summary>
        /// Reads paint.Image.Url and paint.Name, so paint and its Image must not be null.
        /// </summary>
        public static void StartNew(Context ctx, Paint paint)
        {
            var intent = new Intent(ctx, typeof(RimImageExplorerActivity));

            Bundle extras = new Bundle();
            extras.PutString("url", paint.Image.Url);
            extras.PutString("name", paint.Name);
            intent.PutExtras(extras);

            ctx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The "url" and "name" keys must match those written in StartNew.
            SetContentFragment(RimImageExplorerFragment.NewInstance(Intent.Extras.GetString("url"), Intent.Extras.GetString("name")));
        }

        void RimImageExplorerFragment.IParent.OnBackClick()
        {
            // Requests a full garbage collection before the activity closes.
            System.GC.Collect();
            Finish();
        }
        #endregion
    }
}
