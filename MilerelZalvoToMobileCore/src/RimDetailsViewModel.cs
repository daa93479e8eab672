/*
 * Drives a rim product details screen through its configurator. Initialize stores the product id
 * and clears the paint state. LoadDetails then fetches the details, fills Paints and draws the
 * first paint. OnPaintClick redraws with another paint. Each draw shows the info panel with that
 * paint, unless the paint has no sizes and the product has no brands, in which case it shows the
 * no-info panel.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using XFramework.Core;
using XFramework.Core.Utils;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class RimDetailsViewModel : BaseViewModel<RimDetailsViewModel.IRimDetailsViewModelConfig>
	{
		int _productId;

		public Paint SelectedPaint { get; private set; }

		public List<Paint> Paints { get; private set; }

		public ProductDetails Details { get; private set; }

		public void Initialize(IRimDetailsViewModelConfig configurator, int productId)
		{
			base.Initialize(configurator);
			_productId = productId;
			// Must run before LoadDetails, which clears and fills this list.
			Paints = new List<Paint>();
			SelectedPaint = null;
		}

		public string WebSiteContactsLink
		{
			get
			{
				return ViewModels.Contacts.WebSiteContactsLink;
			}
		}

		public async Task LoadDetails()
		{
			// Any exception while fetching or filling, not only a network one, is reported to the
			// configurator as a connection error.
			try
			{
				Details = await Clients.Product.GetDetails(_productId);
				Paints.Clear();
				Paints.AddRange(Details.Paint);

				// With no paints, nothing is selected or drawn and RefreshPaints is not called.
				if (CollectionUtils.IsNullOrEmpty<Paint>(Paints)) {
					return;
				}

				// The first paint becomes the default selection before the paint list is
				// refreshed.
				SelectedPaint = Paints.First();
				DrawPaintInternal(SelectedPaint);
				Configurator.RefreshPaints();
			}
			catch
			{
				Configurator.OnConnectionError();
			}
		}

		public void OnPaintClick(Paint paint)
		{
			// Relies on LoadDetails having set Details, because drawing reads Details.Brands.
			DrawPaintInternal(paint);
		}

		void DrawPaintInternal(Paint paint)
		{
			SelectedPaint = paint;

			// The no-info panel appears only when both lists are null or empty; a paint with no
			// sizes but a product with one brand still shows the info panel.
			if (CollectionUtils.IsNullOrEmpty<string>(paint.Size) && CollectionUtils.IsNullOrEmpty<string>(Details.Brands))
			{
				Configurator.HideInfoPanel();
				Configurator.ShowNoInfoAvailablePanel();
				return;
			}

			Configurator.ShowInfoPanel();
			Configurator.HideNoInfoAvailablePanel();
			Configurator.DrawPaint(paint);
		}

		public interface IRimDetailsViewModelConfig : IViewModelConfigurator, INetworkErrorManager
		{
			void DrawPaint(Paint paint);

			void RefreshPaints();

			void ShowInfoPanel();

			void HideInfoPanel();

			void ShowNoInfoAvailablePanel();

			void HideNoInfoAvailablePanel();
		}
	}
}
