/*
 * Hosts RimDetailsFragment for one product, whose id travels as the int "pid" intent extra; the
 * fragment's back click closes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Milerel.ZalvoTo.Mobile.Core;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    [Activity]
    public class RimDetailsActivity : ZalvoToActivity, RimDetailsFragment.IParent
    {
        /// <summary>
        /// Sends the product id as the "pid" extra, which OnCreate reads back.
        /// </summary>
        public static void StartNew(Context ctx, Product product)
        {
            var intent = new Intent(ctx, typeof(RimDetailsActivity));

            Bundle extras = new Bundle();
            extras.PutInt("pid", product.IdProduct);
            intent.PutExtras(extras);

            ctx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // GetInt returns 0 when the "pid" extra is absent, and that 0 is then passed on as the
            // product id.
            SetContentFragment(RimDetailsFragment.NewInstance(Intent.Extras.GetInt("pid")));
        }

        void RimDetailsFragment.IParent.OnBackClick()
        {
            System.GC.Collect();
            // Finish is the only step after the forced garbage collection; it ends this activity.
            Finish();
        }
    }
}
