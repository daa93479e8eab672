/*
 * Debounced car search with paged results. Each Search call cancels the previous one, waits half a
 * second, resets the lazily created pager with the new terms and replaces Results with its first
 * page. OnBottomListReached appends further pages. The loading indicator and list refreshes go
 * through the configurator.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using XFramework.Core;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class SearchCarViewModel : BaseViewModel<SearchCarViewModel.IViewModelConfig>
	{
		CancellationTokenSource _searchCts;
		CarSearchPagedEnumerable _pager;

		public List<Car> Results { get; private set; }

		public SearchCarViewModel()
		{
			Results = new List<Car>();
			// Created here so the first Search has a source to cancel.
			_searchCts = new CancellationTokenSource();
		}

		public CarSearchPagedEnumerable PagedEnumerable 
		{ 
			get 
			{ 
				if (_pager == null) 
				{
					_pager = Modules.Cars.PagedEnumerable;
				}
				return _pager;
			}
		}

		public async void Search(string searchTerms)
		{
			// Calls at 0 ms and 200 ms: the second cancels the first token, so the first call
			// stops at its cancellation check when it wakes at 500 ms, and only the second search
			// runs at 700 ms.
			_searchCts.Cancel();
			_searchCts = new CancellationTokenSource();
			var token = _searchCts.Token;
			// The delay takes no token, so a superseded call still waits the full 500 ms before it
			// notices.
			await Task.Delay(500);
			try
			{
				await Search(searchTerms, token);
			}
			catch (OperationCanceledException)
			{
			}
		}

		async Task Search(string searchTerms, CancellationToken ct)
		{
			Configurator.ShowLoading();

			// Checked before the pager is reset, so a superseded search does not overwrite the
			// pager's terms.
			ct.ThrowIfCancellationRequested();
			PagedEnumerable.Reset(searchTerms);
			var newCars = await GetNextPage();

			// A second check after the fetch discards the page if a newer search started while it
			// was loading.
			ct.ThrowIfCancellationRequested();
			Results.Clear();
			Results.AddRange(newCars);
			Configurator.RefreshList();
			Configurator.HideLoading();
		}

		public async void OnBottomListReached()
		{
			// GetNextPage never throws, so a failed fetch appends nothing but still refreshes the
			// list.
			var newCars = await GetNextPage();
			Results.AddRange(newCars);
			Configurator.RefreshList();
		}

		async Task<IEnumerable<Car>> GetNextPage()
		{
			try
			{
				return await PagedEnumerable.GetNextPageAsync();
			}
			catch
			{
				// Any failure becomes an empty page, so callers see no results rather than an
				// exception.
				return new List<Car>();
			}
		}

		public interface IViewModelConfig : IViewModelConfigurator
		{
			void RefreshList();

			void ShowLoading();

			void HideLoading();
		}
	}
}
