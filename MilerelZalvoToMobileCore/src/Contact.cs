/*
 * Contact entries: a value tagged with a ContactType, and GeoContact, which adds latitude and
 * longitude and always tags itself as an address.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public class Contact
	{ 		
		public string Value { get; private set; }

		public ContactType ContactType { get; private set; }

		public Contact(string value, ContactType type)
		{
			Value = value;
			ContactType = type;
		}
	}

	public class GeoContact : Contact
	{
		public double Lat { get; private set; }

		public double Lng { get; private set; }

		public GeoContact(string value, double lat, double lng) : base(value, ContactType.Address)
		{
			Lat = lat;
			Lng = lng;
		}
	}
}
