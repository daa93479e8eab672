/*
 * Builds one row for a contact by inflating a layout into itself, choosing an icon and title by
 * contact type, and showing the contact's value. Tapping the row launches an external app that
 * matches the type. The static HandleContactIntent holds that launch logic, so it can be called
 * without a view. Any launch failure is reported through a generic toast.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milerel.ZalvoTo.Mobile.Core;
using System;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class ContactItemView : RelativeLayout
    {
        /// <summary>
        /// This is set only by the (context, contact) constructor; the XML constructors leave it
        /// null.
        /// </summary>
        public Contact Contact { get; private set; }

        public ContactItemView(Context context, Contact contact) : base(context)
        {
            Contact = contact;
            Initialize();
        }

        /// <summary>
        /// This is the XML inflation path. Initialize is not called, so there is no inflated
        /// layout, no click handler and no Contact.
        /// </summary>
        public ContactItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ContactItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        private void Initialize()
        {
            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Passing this as the root attaches the layout's views as children, which is what lets
            // the FindViewById calls below find them.
            inflater.Inflate(Resource.Layout.view_contact_item, this);

            Click += ContactItemView_Click;

            // Every contact type has its icon and title below.
            int ic = -1;
            // Both values stay -1 for a type without a case below.
            int titleRes = -1;

            switch (Contact.ContactType)
            {
                case ContactType.Facebook:
                    ic = Resource.Drawable.ic_logo_facebook;
                    titleRes = Resource.String.fragment_contacts_item_title_facebook;
                    break;
                case ContactType.Email:
                    ic = Resource.Drawable.ic_logo_email;
                    titleRes = Resource.String.fragment_contacts_item_title_email;
                    break;
                case ContactType.MobilePhone:
                    ic = Resource.Drawable.ic_logo_smartphone;
                    titleRes = Resource.String.fragment_contacts_item_title_phone;
                    break;
                // Phone and MobilePhone share a title string but use different icons.
                case ContactType.Phone:
                    ic = Resource.Drawable.ic_logo_phone;
                    titleRes = Resource.String.fragment_contacts_item_title_phone;
                    break;
                case ContactType.Fax:
                    ic = Resource.Drawable.ic_logo_fax;
                    titleRes = Resource.String.fragment_contacts_item_title_fax;
                    break;
                case ContactType.WebSite:
                    ic = Resource.Drawable.ic_logo_website;
                    titleRes = Resource.String.fragment_contacts_item_title_website;
                    break;
                case ContactType.Skype:
                    ic = Resource.Drawable.ic_logo_skype;
                    titleRes = Resource.String.fragment_contacts_item_title_skype;
                    break;
                case ContactType.WhatsApp:
                    ic = Resource.Drawable.ic_logo_whatsapp;
                    titleRes = Resource.String.fragment_contacts_item_title_whatsapp;
                    break;
                case ContactType.Address:
                    ic = Resource.Drawable.ic_pin_drop_24dp;
                    titleRes = Resource.String.fragment_contacts_item_title_address;
                    break;
            }

            FindViewById<TextView>(Resource.Id.view_contacts_title).SetText(titleRes);
            FindViewById<ImageView>(Resource.Id.view_contacts_icon).SetImageResource(ic);
            // The value is shown verbatim, whether it is an address, a number or a handle.
            FindViewById<TextView>(Resource.Id.view_contact_text).Text = Contact.Value;
        }

        void ContactItemView_Click(object sender, EventArgs e)
        {
            HandleContactIntent(Context, Contact);
        }

        public static void HandleContactIntent(Context ctx, Contact contact)
        {
            // Only Address, Email, MobilePhone, Phone and Skype launch anything. Facebook, Fax,
            // WebSite and WhatsApp fall through with no action.
            switch (contact.ContactType)
            {
                case ContactType.Address:
                    XFramework.Droid.Utils.ApplicationUtils.Intents.StartGoogleMapActivity(ctx, contact.Value, OnError);
                    break;
                case ContactType.Email:
                    XFramework.Droid.Utils.ApplicationUtils.Intents.StartEmailClientActivity(ctx, contact.Value, Resource.String.fragment_contacts_default_email, OnError);
                    break;
                case ContactType.MobilePhone:
                case ContactType.Phone:
                    // Both phone types open the dialer with the same value.
                    XFramework.Droid.Utils.ApplicationUtils.Intents.StartDialerActivity(ctx, contact.Value, OnError);
                    break;
                case ContactType.Skype:
                    XFramework.Droid.Utils.ApplicationUtils.Intents.StartSkypeCallActivity(ctx, contact.Value, OnError);
                    break;
            }
        }

        /// <summary>
        /// Its shape matches the error callback the intent helpers take. The exception is ignored
        /// and the user only sees the generic toast.
        /// </summary>
        static void OnError(Context ctx, Exception e)
        {
            Toasts.CantCompleteAction(ctx);
        }
    }
}
