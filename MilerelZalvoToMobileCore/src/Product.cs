/*
 * Product summary as returned by the product search: id, name and image metadata.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public class Product
	{
		public int IdProduct { get; set; }

		public string Name { get; set; }

		public ImageResourceMetadataDto Image { get; set; }
	}
}
