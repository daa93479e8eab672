/*
 * Shows one image by URL in a zoomable WebView, with the paint name in the toolbar. NewInstance
 * stores the url and name as arguments. OnCreateView reads them back, builds a small HTML page
 * that centres the image on a black background, and loads it as base64 inline data. Toolbar back
 * is handed to the host through IParent.
 */
using System;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using XFramework.Core.Utils;
using XFramework.Droid.App;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public class RimImageExplorerFragment : BaseFragmentWithParent<RimImageExplorerFragment.IParent>
    {
        #region Variables

        private Toolbar _toolbar;

        #endregion

        #region Methods

        /// <summary>
        /// The "url" and "name" keys are read back in OnCreateView.
        /// </summary>
        public static RimImageExplorerFragment NewInstance(string productUrl, string rimName)
        {
            var bundle = new Bundle();
            bundle.PutString("url", productUrl);
            bundle.PutString("name", rimName);

            var fragment = new RimImageExplorerFragment();
            fragment.Arguments = bundle;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_rim_image_explorer, container, false);

            _toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            _toolbar.Title = Arguments.GetString("name");
            _toolbar.SetSubtitle(Resource.String.title_paints);
            _toolbar.SetNavigationIcon(Resource.Drawable.icon_toolbar_back_navigation);
            _toolbar.NavigationClick += (sender, e) =>
            {
                Parent.OnBackClick();
            };

            string url = Arguments.GetString("url");
            // Flexbox on the body centres the image both ways, with a WebKit-prefixed copy of each
            // rule. The image is drawn at half the page height with 32px padding. The url is
            // placed into the src attribute unchanged.
            string htmlText = "<body style='display: -webkit-flex;display:flex;-webkit-align-items: center;align-items: center;-webkit-justify-content: center;justify-content: center;;width:100%;height:100%; background-color:#000'>" + "<img src='" + url + "' style='padding:32px;' height='50%'/>" + "</body>";

            WebView webView = view.FindViewById<WebView>(Resource.Id.web_view);
            // The page is loaded as inline data rather than from a base URL, so the image src must
            // be an absolute URL. It goes as base64, since raw data ends at its first '#'.
            webView.LoadData(Convert.ToBase64String(Encoding.UTF8.GetBytes(htmlText)), "text/html", "base64");

            // Pinch zoom is enabled while the on-screen zoom buttons are hidden.
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;

            return view;
        }

        #endregion

        /// <summary>
        /// Implemented by the hosting activity, which finishes when back is pressed.
        /// </summary>
        public interface IParent
        {
            void OnBackClick();
        }
    }
}
