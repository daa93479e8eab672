/*
 * Holds the rim catalogue list and fills it page by page from a product search pager, which is
 * created on first use from the products module. GetRims loads or reuses the current batch,
 * OnBottomListReached appends the next page, and Reset empties both the list and the pager.
 * Network errors reach the configurator through GetNextPage, and the public callers swallow every
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milerel.ZalvoTo.Mobile.Core;
using XFramework.Core;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class RimsCatalogViewModel : BaseViewModel<RimsCatalogViewModel.IViewModelConfig>
	{
		public List<Product> Rims { get; private set; }

		ProductSearchPagedEnumerable _pager;
		public ProductSearchPagedEnumerable PagedEnumerable 
		{
			get 
			{
				if (_pager == null) 
				{
					// Cached, because each read of the module property creates a fresh pager with
					// its own page counter.
					_pager = Modules.Products.PagedEnumerable;
				}
				return _pager;
			}
		}

		public RimsCatalogViewModel()
		{
			Rims = new List<Product>();
		}

		public void Reset()
		{
			if (Rims != null)
			{
				Rims.Clear();
			}
			// _pager stays null until PagedEnumerable is first read, so there may be nothing to
			// reset.
			if (_pager != null) 
			{
				_pager.Reset();
			}
		}

		public async Task GetRims(bool forceLoad = false)
		{
			// A non-empty list is shown again without a request; forceLoad replaces it with the
			// pager's next page, which is the first page only after a Reset.
			if (Rims.Any() && !forceLoad) 
			{
				Configurator.RefreshList();
				return;
			}

			try 
			{
				var newRims = await GetNextPage();
				Rims.Clear();
				Rims.AddRange(newRims);
				Configurator.RefreshList();
			}
			catch 
			{
			}
		}

		public async void OnBottomListReached()
		{
			// Appends rather than replaces; a failed fetch leaves Rims unchanged and the list
			// unrefreshed.
			try 
			{
				var newRims = await GetNextPage();
				Rims.AddRange(newRims);
				Configurator.RefreshList();
			}
			catch 
			{
			}
		}

		async Task<IEnumerable<Product>> GetNextPage() 
		{
			try 
			{
				return await PagedEnumerable.GetNextPageAsync();
			} 
			catch (Exception e) 
			{
				// Only network failures notify the configurator; every exception is then rethrown
				// to the callers, which catch it silently.
				if (e is NetworkException) 
				{
					Configurator.OnConnectionError();
				}
				throw e;
			}
		}

		public interface IViewModelConfig : IViewModelConfigurator, INetworkErrorManager
		{
			void RefreshList();
		}
	}
}
