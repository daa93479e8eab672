/*
 * Supplies the directory where slideshow images are cached on the device.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public interface IPathService
	{
		string SlideShowCachePath { get; }
	}
}
