/*
 * Drives the rim configurator screen for one selected car: it loads rims page by page, keeps the
 * accumulated list in Rims, and tells the view which panel to show (loader, list or error).
 * GetRims loads or redisplays the first page, and OnBottomListReached appends the next one. Both
 * go through GetNextPage, which updates the view and rethrows failures, and the callers then
 * swallow them. The pager is created lazily and reused, so ResetRims or a forced GetRims is needed
 * to start paging from the beginning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using XFramework.Core;
using XFramework.Core.Extensions;
using XFramework.Core.Utils;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class ConfiguratorViewModel : BaseViewModel<ConfiguratorViewModel.IViewModelConfig>
    {
        /// <summary>
        /// Created on first use of PagedEnumerable; until then ResetRims has no pager to reset.
        /// </summary>
        private RimSearchPagedEnumerable _pager;
        public Car SelectedCar { get; private set; }
        public Rim SelectedRim { get; private set; }

        public List<Rim> Rims { get; private set; }

        public ConfiguratorViewModel()
        {
            Rims = new List<Rim>();
        }

        public void Initialize(IViewModelConfig configurator, Car selectedCar)
        {
            base.Initialize(configurator);
            SelectedCar = selectedCar;
        }
        public async Task GetRims(bool forceLoad = false)
        {
            Configurator.DrawCar(SelectedCar);
            // Rims already loaded are redisplayed without a fetch. forceLoad clears the list and
            // resets the pager first, so the fetch starts again from the first page.
            if (Rims.Any() && !forceLoad)
            {
                Configurator.ShowRims(false);
                return;
            }
            try
            {
                if (forceLoad)
                {
                    ResetRims();
                }
                var rims = await GetNextPage();

                Rims.Clear();
                Rims.AddRange(rims);

                Configurator.ShowRims(false);
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Returns nothing awaitable, so callers cannot wait for the page. Each call appends the
        /// next page, and a failure leaves Rims unchanged.
        /// </summary>
        public async void OnBottomListReached()
        {
            try
            {
                var rims = await GetNextPage();

                Rims.AddRange(rims);

                Configurator.ShowRims(false);
            }
            catch
            {

            }
        }

        public void ResetRims()
        {
            if (Rims != null)
            {
                Rims.Clear();
            }
            if (_pager != null)
            {
                _pager.Reset();
            }
        }

        public RimSearchPagedEnumerable PagedEnumerable
        {
            get
            {
                if (_pager == null)
                {
                    _pager = Modules.Rims.PagedEnumerable;
                }

                return _pager;
            }
        }
        private async Task<IEnumerable<Rim>> GetNextPage()
        {
            // Read before the fetch: an empty list means this is the first page, and that decides
            // how a failure is shown.
            bool firstLoad = CollectionUtils.IsNullOrEmpty(Rims);
            try
            {
                Configurator.ShowFullLoadingRims();
                Configurator.HideRims();
                Configurator.HideErrorLoadingRims();
                var rims = await PagedEnumerable.GetNextPageAsync();

                Configurator.ShowRims(false);
                Configurator.HideFullLoadingRims();
                Configurator.HideErrorLoadingRims();

                return rims;

            }
            catch (Exception e)
            {
                // Example: a forced reload that times out starts with an empty list, so the error
                // panel replaces the loader. A network failure on a later page, or any other
                // exception, instead shows the list again with ShowRims(true).
                if (e is NetworkException)
                {
                    if (firstLoad)
                    {
                        Configurator.ShowErrorLoadingRims();
                        Configurator.HideFullLoadingRims();
                        Configurator.HideRims();
                        throw e;
                    }
                }

                Configurator.ShowRims(true);
                Configurator.HideFullLoadingRims();
                Configurator.HideErrorLoadingRims();
                throw e;
            }

        }

        public void SelectRim(Rim rim)
        {
            SelectedRim = rim;
            Configurator.SelectRim(rim);
        }

        /// <summary>
        /// Clears both selections and the loaded rims; the pager is kept but reset.
        /// </summary>
        public void Reset()
        {
            SelectedCar = null;
            SelectedRim = null;
            ResetRims();
        }

        public interface IViewModelConfig : IViewModelConfigurator, INetworkErrorManager
        {
            void ShowFullLoadingRims();
            void HideFullLoadingRims();
            void ShowErrorLoadingRims();
            void HideErrorLoadingRims();
            void ShowRims(bool switchOnlyVisibility);
            void HideRims();
            void DrawCar(Car car);
            void SelectRim(Rim rim);
        }
    }
}
