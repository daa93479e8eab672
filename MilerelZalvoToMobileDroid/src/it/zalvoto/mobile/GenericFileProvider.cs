/*
 * Subclasses the support-library FileProvider without overriding anything, so it keeps all
 * inherited behavior.
 */
namespace it.zalvoto.mobile
{
    public class GenericFileProvider : Android.Support.V4.Content.FileProvider
    {
        public GenericFileProvider()
            : base()
        {
        }
    }
}
