/*
 * Opens the car configurator by passing the Car through the intent extras under the "car" key and
 * rebuilding it from that key's JSON string in OnCreate, before handing it to a
 * ConfiguratorFragment. A back action from the fragment finishes the activity and runs a garbage
 * collection.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Newtonsoft.Json;
using Milerel.ZalvoTo.Mobile.Core;
using System;
using XFramework.Droid.ExtensionMethods;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    [Activity]
    public class ConfiguratorActivity : ZalvoToActivity, ConfiguratorFragment.IParent
    {
        public static void StartNew(Context ctx, Car car)
        {
            Intent intent = new Intent(ctx, typeof(ConfiguratorActivity));
            Bundle b = new Bundle();
            b.PutObject("car", car);
            intent.PutExtras(b);
            ctx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The extras key read here must match the one written in StartNew.
            SetContentFragment(ConfiguratorFragment.NewInstance(JsonConvert.DeserializeObject<Car>(Intent.Extras.GetString("car"))));
        }

        void ConfiguratorFragment.IParent.OnBackClick()
        {
            Finish();
            GC.Collect();
        }
    }
}
