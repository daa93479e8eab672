/*
 * Provides slideshow image descriptors, optionally backed by a local file cache. GetImagePaths
 * fetches the list from the slideshow client. When local use is asked for and the last sync is
 * stale, it downloads every landscape and portrait image into the cache directory and records the
 * sync time. With local use, each URL is then rewritten to its cache path. Network failures go to
 * the error handler, and any failure returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Milerel.ZalvoTo.Mobile.Core;
using System.Net.Http;
using XFramework.Core.Services;

namespace Milerel.ZalvoTo.Mobile.Core
{
	public partial class SlideShowModule : BaseModule
	{
		const int ImagesExpirationDays = 5;

		public async Task<List<ImageResourceDto>> GetImagePaths(IGetImagesErrorHandler errorHandler, bool useLocal)
		{
			try 
			{
				var imagesPaths = await Clients.SlideShow.GetImagesPaths();
				var fileManager = Injector.Resolve<IFileIO>();
				var pathService = Injector.Resolve<IPathService>();
				var httpClient = Injector.Resolve<HttpClient>();

				// Downloads happen only for local use with a stale or unset sync date; otherwise
				// the URLs are still rewritten below, relying on files from an earlier sync.
				if (useLocal && IsDownloadRequired())
				{	
					if (!fileManager.Exists(pathService.SlideShowCachePath))
					{
						fileManager.CreateDirectory(pathService.SlideShowCachePath);
					}
					foreach (var imagesPath in imagesPaths)
					{
						await DownloadAndStoreInCache(httpClient, fileManager, pathService, imagesPath.Landscape.Url);
						await DownloadAndStoreInCache(httpClient, fileManager, pathService, imagesPath.Portrait.Url);
					}
					// Set only after every download finishes, so a failure partway through leaves
					// the old date and the next call downloads again.
					UpdateImagesSyncDate();

				}
				if (useLocal) 
				{			
					foreach (var path in imagesPaths)
					{
						path.Landscape.Url = ConvertToLocalPath(pathService, path.Landscape.Url);
						path.Portrait.Url = ConvertToLocalPath(pathService, path.Portrait.Url);
					}				
				}

				return imagesPaths;
			}
			catch (NetworkException dle)
			{
				// The handler is told of a connection error, and the caller gets an empty list.
				HandleNetworkError(errorHandler, dle);
				return new List<ImageResourceDto>();
			}
			catch (Exception)
			{
				return new List<ImageResourceDto>();
			}
		}

		public bool IsDownloadRequired()
		{
			// An image sync from six days ago gives true and one from two days ago gives false; an
			// unset date counts as stale.
			return Settings.SlideshowImagesSyncDate == DateTime.MinValue || Settings.SlideshowImagesSyncDate < DateTime.Now.AddDays(-ImagesExpirationDays);
		}

		public void UpdateImagesSyncDate()
		{
			Settings.SlideshowImagesSyncDate = DateTime.Now;
		}

		string ConvertToLocalPath(IPathService pathService, string url) 
		{		
			// Keeps only the file name, e.g. images/a.jpg maps to a.jpg in the cache directory, so
			// two URLs ending in the same name share one cache file.
			return Path.Combine(pathService.SlideShowCachePath, Path.GetFileName(url));
		}

		async Task DownloadAndStoreInCache(HttpClient httpClient, IFileIO fileManager, IPathService pathService, string url)
		{
			// Blank URLs are skipped without touching the cache.
			if (string.IsNullOrWhiteSpace(url))
				return;

			// overwrite always
			var localPath = ConvertToLocalPath(pathService, url);
			fileManager.Delete(localPath);

			// The response stream is disposed once the write to the cache file completes.
			using (var stream = await httpClient.GetStreamAsync(url))
			{
				await fileManager.WriteAllAsync(stream, localPath);
			}
		}
	}
}
