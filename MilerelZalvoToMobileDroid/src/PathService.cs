using System.IO;
using Milerel.ZalvoTo.Mobile.Core;
using XFramework.Droid.Utils;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    /// <summary>
    /// The slideshow images are cached in the app's own files folder.
    /// </summary>
    public class PathService : IPathService
    {
        public string SlideShowCachePath => Path.Combine(ApplicationUtils.Context.FilesDir.AbsolutePath, "slideshow");
    }
}
