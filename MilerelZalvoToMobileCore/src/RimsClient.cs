/*
 * HTTP client for the wheel search service. Search sends the term, page index and page size as
 * query parameters, GETs the URL through BaseClient and returns the Wheels list unwrapped from
 * RimsDto.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class RimsClient : BaseClient
	{
		const string SearchRimUrl = "webservice/App.svc/GetWheels";

		public async Task<IEnumerable<Rim>> Search(string searchterms, int pageIndex, int pageSize)
		{
			var queryParams = new Dictionary<string, string> { { "pageIndex", pageIndex.ToString() },
									   { "pageSize", pageSize.ToString() },
									   { "search", searchterms } };

			var res = await GetAsync<string>(BuildUrl(SearchRimUrl, queryParams));
			var dto = await HandleResponse<RimsDto, string>(res);
			return dto.Wheels;
		}

		public class RimsDto
		{
			public IEnumerable<Rim> Wheels { get; set; }
		}
	}
}
