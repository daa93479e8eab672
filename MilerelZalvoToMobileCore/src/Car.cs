/*
 * Immutable pair of a car name and its URL, set once by the constructor.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public class Car
	{
		public string Name { get; private set; }

		public string Url { get; private set; }

		public Car(string name, string url)
		{
			Name = name;
			Url = url;
		}
	}
}
