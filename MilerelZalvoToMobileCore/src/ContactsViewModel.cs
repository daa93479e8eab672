/*
 * Supplies the fixed contact details and map settings for the contacts screen; nothing here is
 * fetched from the service.
 */
using System.Collections.Generic;
using System.Linq;
using XFramework.Core;
using XFramework.Core.Utils;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class ContactsViewModel : BaseViewModel<ContactsViewModel.IViewModelConfig>
    {
        /// <summary>
        /// A new list is built on every read, so changes made to a returned list are not kept.
        /// </summary>
        public List<Contact> Contacts
            => new List<Contact>
            {
                new GeoContact("Via Esempio, 1 - 00000 Sample Town - Italy", 45.3497032, 10.4329609),
                new Contact("info@rimstore.example", ContactType.Email),
                new Contact("(+39) 000 0000001", ContactType.Phone),
                new Contact("(+39) 000 0000002", ContactType.Fax),
                new Contact("www.rimstore.example", ContactType.WebSite)
            };

        public string WebSiteContactsLink => "https://www.rimstore.example/it-it/servizio-clienti.aspx";

        /// <summary>
        /// Both conditions are checked, so the cast to GeoContact cannot fail.
        /// </summary>
        public List<GeoContact> Addresses => Contacts.Where(c => c.ContactType == ContactType.Address && c is GeoContact).Select(c => (GeoContact)c).ToList();

        /// <summary>
        /// The camera coordinates are set on their own here and differ slightly from the ones in
        /// the GeoContact entry.
        /// </summary>
        public KeyValuePair<Pair<double, double>, int> CameraPosition => new KeyValuePair<Pair<double, double>, int>
            (new Pair<double, double>(45.3497137, 10.4328313), 17);

        public interface IViewModelConfig : IViewModelConfigurator
        {
        }
    }
}
