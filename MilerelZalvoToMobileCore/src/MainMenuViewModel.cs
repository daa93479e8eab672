/*
 * Backs the main menu: it picks localized web page addresses from the view's locale and loads the
 * slideshow image addresses for the current orientation. GetImagesPaths downloads image metadata
 * through the SlideShow module, skipping calls while a download is running, and keeps it in
 * Images. ImagesPaths is derived from Images. Later calls without force only derive the paths
 * again, e.g. after a rotation, with no network request. Configurator must be set before any
 * locale-dependent property is read.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using XFramework.Core;
using XFramework.Core.Utils;
namespace Milerel.ZalvoTo.Mobile.Core
{
    public class MainMenuViewModel : BaseViewModel<MainMenuViewModel.IViewModelConfig>
    {
        private List<ImageResourceDto> Images;
        private bool _isDownloading;

        public int SlideShowDelay { get; } = 3500;
        public string WebsiteUrl { get; } = "http://www.rimstore.example";

        /// <summary>
        /// The locale is requested from the view on each read. Any locale starting with "it" in any
        /// letter case, such as "it-IT", selects the Italian pages; every other locale selects the
        /// English ones.
        /// </summary>
        private string _currentLocale { get => Configurator.Locale(); }
        public string WebConfiguratorUrl
        {
            get
            {
                if (_currentLocale.StartsWith("it", StringComparison.OrdinalIgnoreCase))
                {
                    return "https://www.rimstore.example/it-it/configura-la-tua-auto.aspx";
                }
                return "https://www.rimstore.example/en-ww/configure-your-car.aspx";
            }
        }
        public string MakShopsUrl
        {
            get
            {
                if (_currentLocale.StartsWith("it", StringComparison.OrdinalIgnoreCase))
                {
                    return "https://www.rimstore.example/it-it/rimstore-shop.aspx";
                }
                return "https://www.rimstore.example/en-sh/rimstore-cars-1.aspx";
            }
        }
        public string SharePhotoUrl
        {
            get
            {
                if (_currentLocale.StartsWith("it", StringComparison.OrdinalIgnoreCase))
                {
                    return "https://www.rimstore.example/it-it/invia-la-tua-foto.aspx";
                }
                return "https://www.rimstore.example/en-ww/send-your-photo.aspx";
            }
        }

        public List<string> ImagesPaths { get; private set; }
        public async Task GetImagesPaths(SlideShowModule.IGetImagesErrorHandler errorHandler, bool landscape, bool useLocal, bool force = false)
        {
            // A call made while a download is running returns at once without waiting for it, so
            // that caller may still see the old ImagesPaths.
            if (_isDownloading)
            {
                return;
            }
            // An empty list counts as not loaded, so a download that returned no images is tried
            // again on the next call.
            if (!CollectionUtils.IsNullOrEmpty(ImagesPaths) && !force)
            {
                GetPathsFromImages(landscape);
                return;
            }

            _isDownloading = true;
            try
            {
                // Any exception is swallowed, so the download flag below is still cleared.
                await Task.Run(async () => { await RefreshImages(errorHandler, useLocal, landscape); });
            }
            catch (Exception)
            {

            }
            _isDownloading = false;
        }

        private async Task RefreshImages(SlideShowModule.IGetImagesErrorHandler errorHandler, bool useLocal, bool landscape)
        {

            var images = await Modules.SlideShow.GetImagePaths(errorHandler, useLocal);

            // A null result keeps the previous Images and ImagesPaths.
            if (images == null)
            {
                return;
            }
            Images = images;

            GetPathsFromImages(landscape);
        }

        private void GetPathsFromImages(bool landscape)
        {
            ImagesPaths = Images.Select(r => landscape ? r.Landscape.Url : r.Portrait.Url).ToList();
        }
        private IEnumerable<string> GetImagesUrls()
        {
            var images = Images.Select(i => i.Landscape.Url).ToList();
            images.AddRange(Images.Select(i => i.Portrait.Url));

            return images;
        }

        public interface IViewModelConfig : IViewModelConfigurator
        {
            string Locale();
        }
    }
}
