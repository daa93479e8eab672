/*
 * Immutable pair of a rim name and its URL, set by the constructor.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public class Rim
	{
		public string Url { get; private set; }

		public string Name { get; private set; }

		public Rim(string name, string url)
		{
			Name = name;
			Url = url;
		}
	}
}
