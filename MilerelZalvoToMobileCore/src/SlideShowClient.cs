/*
 * Fetches the slideshow image list for the current kind of device and takes it out of the response
 * envelope. Each image has a landscape and a portrait variant with address, size and MIME type,
 * and MainMenuViewModel picks between them by orientation.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class SlideShowClient : BaseClient
    {
        private const string ImagesPathsUrlIPhone = "webservice/App.svc/GetImages/Iphone";
        private const string ImagesPathsUrlIPad = "webservice/App.svc/GetImages/Ipad";
        private const string ImagesPathsUrlDroidSmartphone = "webservice/App.svc/GetImages/AndroidSmartphone";
        private const string ImagesPathsUrlDroidTablet = "webservice/App.svc/GetImages/AndroidTablet";

        public async Task<List<ImageResourceDto>> GetImagesPaths()
        {
            // The iPad endpoint is the fallback for any OS other than Android and iOS. The flags
            // are read at call time, so Bootstrapper.Initialize must already have set them.
            // Example: Android with IsTablet true requests GetImages/AndroidTablet.
            string url = ImagesPathsUrlIPad;

            bool isTablet = Bootstrapper.IsTablet;
            switch (Bootstrapper.CurrentOS)
            {
                case XFramework.Core.OS.Android:
                    url = isTablet ? ImagesPathsUrlDroidTablet : ImagesPathsUrlDroidSmartphone;
                    break;
                case XFramework.Core.OS.iOS:
                    url = isTablet ? ImagesPathsUrlIPad : ImagesPathsUrlIPhone;
                    break;
            }

            // Sent with authentication and no body; a 400 body is read as a raw string.
            var response = await GetAsync(url, null as string, true);

            return (await HandleResponse<ImagesDto, string>(response)).Images;
        }

        private class ImagesDto
        {
            public List<ImageResourceDto> Images { get; set; }
        }
    }

    public class ImageResourceDto
    {
        public string Name { get; set; }
        public ImageResourceMetadataDto Landscape { get; set; }
        public ImageResourceMetadataDto Portrait { get; set; }
    }

    public class ImageResourceMetadataDto
    {
        public string Url { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Mime { get; set; }
    }
}
