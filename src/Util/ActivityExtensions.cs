/*
 * Opens a web address in a Custom Tab from any activity, with the toolbar tinted from a colour
 * resource, the page title shown and the address bar hiding on scroll. Any exception, for example
 * from parsing or launching, is caught and dropped, so a failed call does nothing.
 */
using System;
using Android.Support.CustomTabs;
using Android.Support.V4.Content;
using Android.Support.V4.Text;

namespace MyDrugs.Util
{
    public static class ActivityExtensions
    {
        /// <summary>
        /// The default color is the app's primary colour, resolved against the activity's resources.
        /// </summary>
        public static void OpenUrlWithCustomTabs(this Android.App.Activity @this, string url, int colorId = Resource.Color.colorPrimary)
        {
            try
            {
                var customTabBuilder = new CustomTabsIntent.Builder()
                                            .SetToolbarColor(ContextCompat.GetColor(@this, colorId))
                                            .SetShowTitle(true)
                                            .EnableUrlBarHiding();

                var customTabsIntent = customTabBuilder.Build();

                customTabsIntent.LaunchUrl(@this, Android.Net.Uri.Parse(url));
            }
            catch(Exception)
            {
            }
        }
    }
}
