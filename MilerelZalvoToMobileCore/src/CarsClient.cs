/*
 * Searches the car catalogue through the service's paged GetCars endpoint and takes the car list
 * out of the response envelope.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class CarsClient : BaseClient
    {
        private const string SearchCarUrl = "webservice/App.svc/GetCars";
        /// <summary>
        /// pageIndex is one-based, which is how CarSearchPagedEnumerable sends it. The request is
        /// an authenticated GET with no body, and a 400 body is read back as a raw string.
        /// </summary>
        public async Task<IEnumerable<Car>> Search(string searchterms, int pageIndex, int pageSize)
        {
            var queryParams = new Dictionary<string, string>
            {
                { "pageIndex", pageIndex.ToString() },
                { "pageSize", pageSize.ToString() },
                { "search", searchterms }
            };
            var searchResult = await GetAsync(BuildUrl(SearchCarUrl, queryParams), null as string, true);

            return (await HandleResponse<CarsDto, string>(searchResult)).Cars;
        }

        public class CarsDto
        {
            public IEnumerable<Car> Cars { get; set; }
        }
    }
}
