/*
 * Detail data for one product: its brands and its paint variants, each paint carrying image
 * metadata and a list of sizes.
 */
using System.Collections.Generic;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class ProductDetails
	{
		public int IdProduct { get; set; }

		public string Name { get; set; }

		public IEnumerable<string> Brands { get; set; }

		public IEnumerable<Paint> Paint { get; set; }
	}

	public class Paint
	{
		public string Name { get; set; }

		public ImageResourceMetadataDto Image { get; set; }

		/// <summary>
		/// With this list null or empty and no product brands, the rim details view shows its
		/// no-info panel instead of the paint.
		/// </summary>
		public IEnumerable<string> Size { get; set; }
	}
}
