// Stand-in for XFramework.Core.Collections: a pager that fetches a list page by page.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace XFramework.Core.Collections
{
    public abstract class BasePagedEnumerable<T>
    {
        int _currentPage;
        bool _lastPageReached;
        bool _fetching;

        protected BasePagedEnumerable(int pageSize)
        {
            PageSize = pageSize;
        }

        public int PageSize { get; private set; }

        /// <summary>Pages are counted from 0.</summary>
        public abstract Task<IEnumerable<T>> RetrivePageAsync(int currentPage);

        /// <summary>
        /// The page index moves on only once a page arrived; after a page shorter than PageSize, or
        /// while a fetch is under way, nothing is requested and an empty page is returned.
        /// </summary>
        public async Task<IEnumerable<T>> GetNextPageAsync()
        {
            if (_lastPageReached || _fetching)
            {
                return Enumerable.Empty<T>();
            }
            _fetching = true;
            try
            {
                var page = (await RetrivePageAsync(_currentPage))?.ToList() ?? new List<T>();
                _currentPage++;
                _lastPageReached = page.Count < PageSize;
                return page;
            }
            finally
            {
                _fetching = false;
            }
        }

        public void Reset()
        {
            _currentPage = 0;
            _lastPageReached = false;
        }
    }
}
