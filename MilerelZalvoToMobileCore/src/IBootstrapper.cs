/*
 * Contract for a startup step that registers the app's dependencies.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public interface IBootstrapper
	{
		void RegisterDependencies();
	}
}
