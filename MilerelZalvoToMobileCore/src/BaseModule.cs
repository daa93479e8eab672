/*
 * Base for modules; HandleNetworkError ignores the exception's details and tells the given handler
 * of a connection error.
 */
using XFramework.Core.Services;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class BaseModule
	{
		protected void HandleNetworkError(INetworkErrorManager handler, NetworkException e)
		{
			handler.OnConnectionError();
		}
	}
}
