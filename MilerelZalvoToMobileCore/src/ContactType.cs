/*
 * Kinds of contact a Contact value can have, from web site to WhatsApp.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public enum ContactType
	{
		WebSite,
		Phone,
		MobilePhone,
		Email,
		Skype,
		Address,
		Fax,
		Facebook,
		WhatsApp
	}
}
