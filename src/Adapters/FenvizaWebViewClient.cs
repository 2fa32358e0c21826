/*
 * Keeps pages whose URL starts with the fenviza_interaction_checker string resource inside the
 * WebView. Any other URL goes to the host Activity's OpenUrlWithCustomTabs. An optional PageLoaded
 * callback runs after each page finishes loading.
 */
using System;
using Android.App;
using Android.Webkit;
using MyDrugs.Util;

namespace MyDrugs.Adapters
{
    public class FenvizaWebViewClient : WebViewClient
    {
        /// <summary>
        /// Optional; left null, page completion triggers nothing extra.
        /// </summary>
        public Action PageLoaded;

        public Activity Activity { get; set; }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            if (PageLoaded != null)
            {
                PageLoaded();
            }
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (!url.StartsWith(view.Context.GetString(Resource.String.fenviza_interaction_checker), StringComparison.Ordinal))
            {
                var activity = Activity;
                if (activity != null)
                {
                    activity.OpenUrlWithCustomTabs(url);
                }
                // Returning true means the WebView does not load the URL itself. When Activity is
                // null, the URL is simply dropped.
                return true;
            }

            return false;
        }
    }
}
