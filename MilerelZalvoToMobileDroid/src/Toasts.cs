/*
 * Shows short toasts for recurring messages. Each helper returns without showing anything when the
 * context is null, so callers may pass a context that is already gone.
 */
using Android.Content;
using Android.Widget;
using XFramework.Droid.Utils;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public static class Toasts
    {
        public static void LoadACarFirst(Context ctx)
        {
            if (ctx == null) return;
            DialogUtils.ShowToast(ctx, Resource.String.fragment_carConfig_toast_wait_for_carLoad, ToastLength.Short);
        }

        public static void CantCompleteAction(Context ctx)
        {
            if(ctx == null) return;
            // Both intent error callbacks in ContactItemView and ContactsFragment use this one.
            DialogUtils.ShowToast(ctx, Resource.String.common_Oops, ToastLength.Short);
        }

        public static void ToDo(Context ctx)
        {
            if (ctx == null) return;
            // This shows literal text instead of a string resource.
            DialogUtils.ShowToast(ctx, "TODO", ToastLength.Short);
        }

        public static void ErrorOccurred(Context ctx)
        {
            if (ctx == null) return;
            DialogUtils.ShowToast(ctx, Resource.String.error_occurred, ToastLength.Short);
        }

        public static void UnsupportedFormat(Context ctx)
        {
            if (ctx == null) return;
            DialogUtils.ShowToast(ctx, Resource.String.unsupported_image_format, ToastLength.Short);
        }

        public static void ErrorSavingImage(Context ctx)
        {
            if (ctx == null) return;
            DialogUtils.ShowToast(ctx, Resource.String.image_not_saved, ToastLength.Short);
        }
    }
}
