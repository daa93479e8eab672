/*
 * HTTP client for the product web service. Search requests one page of products by search term,
 * and GetDetails requests one product by id. Each builds a URL from a path constant and parameter
 * dictionaries, issues a GET through BaseClient, then unwraps the response into a DTO and returns
 * that DTO's single property. ProductsDto and ProductDetailsDto mirror the object that wraps each
 * result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public class ProductsClient : BaseClient
	{
		const string ProductsUrl = "webservice/App.svc/GetProducts";

		/// <summary>
		/// The {id} placeholder is filled from the path-parameter dictionary in GetDetails.
		/// </summary>
		const string ProductDetailsUrl = "webservice/App.svc/GetProduct/{id}";

		public async Task<IEnumerable<Product>> Search(string searchTerms, int pageIndex, int pageSize)
		{
			// ProductSearchPagedEnumerable passes a page index one above its own counter, so its
			// first page goes out as pageIndex 1.
			var queryParams = new Dictionary<string, string> { { "pageIndex", pageIndex.ToString() },
									   { "pageSize", pageSize.ToString() },
									   { "search", searchTerms } };

			var res = await GetAsync<string>(BuildUrl(ProductsUrl, queryParams));
			var dto = await HandleResponse<ProductsDto, string>(res);
			return dto.Products;
		}

		public async Task<ProductDetails> GetDetails(int productId)
		{
			var urlParams = new Dictionary<string, string>() { { "id", productId.ToString() } };
			// No query parameters are passed; the id goes in the third argument, whose key matches
			// the {id} placeholder.
			var res = await GetAsync<string>(BuildUrl(ProductDetailsUrl, null, urlParams));
			var dto = await HandleResponse<ProductDetailsDto, string>(res);

			return dto.Product;
		}

		public class ProductsDto
		{
			public IEnumerable<Product> Products { get; set; }
		}

		public class ProductDetailsDto
		{
			public ProductDetails Product { get; set; }
		}
	}
}
