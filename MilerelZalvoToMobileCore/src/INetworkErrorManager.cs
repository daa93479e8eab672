/*
 * Callback for reporting a connection failure, extended by the rim view-model configurators.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public interface INetworkErrorManager
	{
		void OnConnectionError();
	}
}
