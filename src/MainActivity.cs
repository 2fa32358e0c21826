/*
 * Shows one of three tab pages in a single container and, at start, checks a version service for a
 * newer published app. Each tab change goes through ShowTab, which removes the fragment the
 * previous tab left in the container, then adds the new page through its own fragment manager. The
 * VNR search page reports selection changes back here, and choosing name search switches to the
 * drug list.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using MyDrugs.Fragments;
using MyDrugs.Views;

namespace MyDrugs
{
    /// <summary>
    /// The start screen: a tab bar over one container holding the drug list, the VNR search or the
    /// topics page. At start it tells when a newer version of the app is published.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, Theme = "@style/Theme.Fenviza")]
    public class MainActivity : AppCompatActivity
    {
        /// <summary>
        /// Indexes follow the order the tabs are added in OnCreate; the third, information tab has
        /// no constant and falls to the TopicsFragment branch of ShowTab.
        /// </summary>
        const int DrugsTab = 0;
        const int VnrSearchTab = 1;

        TabLayout _tabs;
        /// <summary>
        /// After ShowTab at most one of these two is set, and it is the fragment now in
        /// content_frame, so the next switch knows which manager must remove it.
        /// </summary>
        Android.App.Fragment _appFragment;
        VnrSearchFragment _vnrSearchFragment;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_main);

            _tabs = FindViewById<TabLayout>(Resource.Id.tabs);
            _tabs.AddTab(_tabs.NewTab().SetText(Resource.String.main_tab_drugs));
            _tabs.AddTab(_tabs.NewTab().SetText(Resource.String.search_vnr_title));
            _tabs.AddTab(_tabs.NewTab().SetText(Resource.String.main_tab_information));
            _tabs.TabSelected += (sender, e) => ShowTab(e.Tab.Position);
            // The handler is attached only after the tabs are added, so the first page is shown
            // here explicitly.
            ShowTab(DrugsTab);

            // CheckVersion is async void, so OnCreate returns while the version request is still
            // pending.
            CheckVersion();
        }

        /// <summary>
        /// App fragments go through FragmentManager and the support one through
        /// SupportFragmentManager, so whichever holds the container is removed first.
        /// </summary>
        void ShowTab(int position)
        {
            if (_appFragment != null)
            {
                FragmentManager.BeginTransaction().Remove(_appFragment).Commit();
                _appFragment = null;
            }
            if (_vnrSearchFragment != null)
            {
                SupportFragmentManager.BeginTransaction().Remove(_vnrSearchFragment).Commit();
                _vnrSearchFragment = null;
            }

            if (position == VnrSearchTab)
            {
                _vnrSearchFragment = new VnrSearchFragment();
                _vnrSearchFragment.SelectionChanged += HandleSearchSelectionChanged;
                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, _vnrSearchFragment).Commit();
                return;
            }

            _appFragment = position == DrugsTab ? MyDrugsFragment.NewInstance(string.Empty) : new TopicsFragment();
            FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, _appFragment).Commit();
        }

        void HandleSearchSelectionChanged(object sender, SearchBarSelectionEventArgs e)
        {
            // Choosing name search selects the drugs tab; that tab's TabSelected handler then
            // calls ShowTab, which removes this search fragment.
            if (e.NewSelection == SearchBarSelectionEventArgs.Selection.Name)
            {
                _tabs.GetTabAt(DrugsTab).Select();
            }
        }

        /// <summary>
        /// A failed check gives null and shows nothing; a newer published version offers the
        /// store page.
        /// </summary>
        async void CheckVersion()
        {
            var published = await new CurrentVersionCheckService(GetString(Resource.String.fenviza_version_url)).GetCurrentVersion();
            // The installed version name is split on dots, so "2.1.0" gives [2, 1, 0].
            var installed = PackageManager.GetPackageInfo(PackageName, 0).VersionName.Split('.').Select(int.Parse).ToArray();
            if (published == null || !IsNewer(published, installed))
            {
                return;
            }

            new Android.Support.V7.App.AlertDialog.Builder(this)
                .SetMessage(Resource.String.old_version_notice)
                .SetPositiveButton(Resource.String.version_check_download_update, (sender, e) =>
                    StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + PackageName))))
                .Show();
        }

        static bool IsNewer(int[] published, int[] installed)
        {
            // Compares part by part over the published numbers only, and a missing installed part
            // counts as 0: published [2, 1] against installed [2, 0, 5] gives true at the second
            // part, while [2, 0] against [2, 0, 1] finds no difference and gives false, as equal
            // versions do.
            for (var i = 0; i < published.Length; i++)
            {
                var own = i < installed.Length ? installed[i] : 0;
                if (published[i] != own)
                {
                    return published[i] > own;
                }
            }
            return false;
        }
    }
}
