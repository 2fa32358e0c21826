/*
 * Loads the topics page from the topics_url resource into a WebView with JavaScript enabled.
 * FenvizaWebViewClient keeps the WebView's own pages in place and hands other links to the
 * activity. A progress bar shows from the start of the load until the client reports the page
 * finished. Connectivity is checked once, when the view is created. Offline, the WebView is hidden
 * and nothing retries the load.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using MyDrugs.Util;
using MyDrugs.Adapters;

namespace MyDrugs.Fragments
{
    public class TopicsFragment : Android.App.Fragment
    {
        private WebView ContentsWebView { get; set; }

        private TextView NoInternetMessage { get; set; }

        private ProgressBar ProgressIndicator { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_topics, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            ContentsWebView = view.FindViewById<WebView>(Resource.Id.web_view_topics);
            NoInternetMessage = view.FindViewById<TextView>(Resource.Id.no_internet_message);
            ProgressIndicator = view.FindViewById<ProgressBar>(Resource.Id.progress_indicator);
            // Starts hidden, so it shows only when a load actually begins below.
            ProgressIndicator.Visibility = ViewStates.Invisible;
            ContentsWebView.SetWebViewClient(new FenvizaWebViewClient
            {
                PageLoaded = () =>
                {
                    ProgressIndicator.Visibility = ViewStates.Invisible;
                },
                Activity = Activity
            });
            // Set after the client but before LoadUrl, so the first page already runs its scripts.
            ContentsWebView.Settings.JavaScriptEnabled = true;
            NoInternetMessage.Typeface = UIUtils.TypefaceForWeight(Activity, FontWeight.Regular);

            var connected = UIUtils.IsConnectedToNetwork(Activity);
            if (connected)
            {
                ProgressIndicator.Visibility = ViewStates.Visible;
                NoInternetMessage.Visibility = ViewStates.Gone;
                ContentsWebView.LoadUrl(GetString(Resource.String.topics_url));
            }
            else
            {
                // The no-internet message keeps its layout visibility here; only the online branch
                // hides it.
                ContentsWebView.Visibility = ViewStates.Invisible;
            }
        }
    }
}
