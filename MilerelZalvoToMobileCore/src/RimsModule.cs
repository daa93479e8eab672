/*
 * Paged rim search. Each read of RimsModule.PagedEnumerable creates a new pager. That pager
 * requests 60 rims per page from the rims client, using the terms set by Reset(string).
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using XFramework.Core.Collections;
using XFramework.Core;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class RimsModule
	{
		public RimSearchPagedEnumerable PagedEnumerable
		{
			get
			{
				return new RimSearchPagedEnumerable();
			}
		}
	}

	public class RimSearchPagedEnumerable : BasePagedEnumerable<Rim>
	{
		string _searchTerms;

		public RimSearchPagedEnumerable() : base(60)
		{
		}

		public override Task<IEnumerable<Rim>> RetrivePageAsync(int currentPage)
		{
			// The request's page index is one above currentPage, e.g. currentPage 0 asks for
			// pageIndex 1.
			return Clients.Rims.Search(_searchTerms, currentPage + 1, PageSize);
		}

		public void Reset(string searchTerms)
		{
			_searchTerms = searchTerms;
			base.Reset();
		}
	}

}
