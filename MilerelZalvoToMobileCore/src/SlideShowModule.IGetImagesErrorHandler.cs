namespace Milerel.ZalvoTo.Mobile.Core
{
	public partial class SlideShowModule
	{
		/// <summary>
		/// Gets told when the slideshow images can't be fetched.
		/// </summary>
		public interface IGetImagesErrorHandler : INetworkErrorManager
		{
		}
	}
}
