/*
 * Paged product search. Every read of ProductsModule.PagedEnumerable creates a new pager, so each
 * caller keeps its own. Each pager fetches pages of 20 through the product client, using the terms
 * last given to Reset(string).
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using XFramework.Core.Collections;
using XFramework.Core.Utils;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class ProductsModule
	{
		public ProductSearchPagedEnumerable PagedEnumerable
		{
			get
			{
				return new ProductSearchPagedEnumerable();
			}
		}
	}

	public class ProductSearchPagedEnumerable : BasePagedEnumerable<Product>
	{
		string _searchTerms;
		public ProductSearchPagedEnumerable() : base(20){}

		public override Task<IEnumerable<Product>> RetrivePageAsync(int currentPage)
		{
			// The request's page index is one above currentPage, e.g. currentPage 0 asks for
			// pageIndex 1 and currentPage 2 for pageIndex 3.
			return Clients.Product.Search(_searchTerms, currentPage + 1, PageSize);
		}

		public void Reset(string searchTerms)
		{
			// Terms are stored before the base reset, so the next fetch already uses them.
			_searchTerms = searchTerms;
			base.Reset();
		}
	}

}
