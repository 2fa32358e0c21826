/*
 * Shows the search results layout under an action bar with a back arrow, applying the
 * platform-dependent status bar and title padding helpers.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MyDrugs.Util;

namespace MyDrugs
{
    [Activity(Theme = "@style/Theme.Fenviza.WithBack")]
    public class SearchResultsActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.search_results);
            SetTitle(Resource.String.txt_search_results);

            UIUtils.SetStatusBarColorInLollipop(this);
            UIUtils.AdjustTitlePaddingBeforeLollipop(this);
            UIUtils.InitActionBarWithBack(this);
        }

        /// <summary>
        /// Every options item, including the back arrow, closes the activity and is reported as
        /// handled.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Finish();
            return true;
        }
    }
}
