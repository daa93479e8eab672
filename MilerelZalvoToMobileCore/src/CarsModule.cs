/*
 * Provides paging over the car search: each pager fetches 40 cars per page through CarsClient,
 * using the search terms last passed to Reset.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using XFramework.Core.Collections;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class CarsModule
    {
        /// <summary>
        /// Returns a new pager on every access, so callers must keep the instance to keep their
        /// place.
        /// </summary>
        public CarSearchPagedEnumerable PagedEnumerable => new CarSearchPagedEnumerable();
    }

    public class CarSearchPagedEnumerable : BasePagedEnumerable<Car>
    {
        private string _searchTerms;

        public CarSearchPagedEnumerable() : base(40)
        {
        }
        public override Task<IEnumerable<Car>> RetrivePageAsync(int currentPage)
        {
            // The zero-based page counter becomes the service's one-based index: page 0 is
            // requested as pageIndex 1.
            return Clients.Cars.Search(_searchTerms, currentPage + 1, PageSize);
        }

        public void Reset(string searchTerms)
        {
            _searchTerms = searchTerms;
            Reset();
        }
    }
}
