using System;
using Android.App;
using Android.Content;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public static class Dialogs
    {
        /// <summary>
        /// Tells that the service can't be reached; its only button runs onClose. A null context is
        /// ignored, as in Toasts.
        /// </summary>
        public static void ConnectionError(Context ctx, Action onClose)
        {
            if (ctx == null) return;
            new AlertDialog.Builder(ctx)
                .SetTitle(Resource.String.connection_error_title)
                .SetMessage(Resource.String.connection_error_message)
                .SetCancelable(false)
                .SetPositiveButton(Resource.String.common_close, (sender, e) => onClose())
                .Show();
        }
    }
}
