using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using MyDrugs.Fragments;
using MyDrugs.Resources.layout;
using MyDrugs.ViewModels;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace MyDrugs
{
    /// <summary>
    /// A drug's details in two tabs, general information and the genetic recommendation, loaded
    /// from the server by VNR or taken from a stored favourite.
    /// </summary>
    [Activity(Label = "", Theme = "@style/Theme.MyDrugs.WhiteText")]
    public class DrugDetailsActivity : AppCompatActivity, IDrugViewDelegate
    {
        const string ExtraVnr = "vnr";
        const string ExtraFavouritePosition = "favourite_position";

        public DrugDetailViewModel ViewModel { get; } = new DrugDetailViewModel();

        public static void OpenDrug(Context ctx, string vnr)
        {
            var intent = new Intent(ctx, typeof(DrugDetailsActivity));
            intent.PutExtra(ExtraVnr, vnr);
            ctx.StartActivity(intent);
        }

        public static void OpenFavouriteDrug(Context ctx, int position)
        {
            var intent = new Intent(ctx, typeof(DrugDetailsActivity));
            intent.PutExtra(ExtraFavouritePosition, position);
            ctx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_drug_details);

            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var tabs = FindViewById<TabLayout>(Resource.Id.tabs);
            tabs.AddTab(tabs.NewTab().SetText(Resource.String.drug_details_tab_general_info));
            tabs.AddTab(tabs.NewTab().SetText(Resource.String.drug_details_tab_recommendations));
            tabs.TabSelected += (sender, e) => ShowTab(e.Tab.Position);

            // Load replaces the package before it loads, so the new one is watched for failures.
            ViewModel.PropertyChanged += (sender, e) => ViewModel.Package.PropertyChanged += Package_PropertyChanged;

            // Runs before the fragments start, as they subscribe to the package in OnStart.
            var position = Intent.GetIntExtra(ExtraFavouritePosition, -1);
            var stored = position >= 0 ? App.MainViewModel.MyDrugPackages[position].Package : null;
            ViewModel.Load(this, stored?.Vnr ?? Intent.GetStringExtra(ExtraVnr), stored);

            ShowTab(0);
        }

        void ShowTab(int position)
        {
            Fragment fragment = position == 0 ? new NewDrugDetailsFragment() : new NewDrugDetailsRecommendationFragment();
            FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        /// <summary>
        /// A load that fails marks the package invalid; a timeout is raised as its own change.
        /// </summary>
        void Package_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsTimeouted")
            {
                RunOnUiThread(() => ShowError(Resource.String.drug_connection_timeout));
            }
            else if (e.PropertyName == nameof(DrugPackage.IsValid) && !((DrugPackage)sender).IsValid)
            {
                RunOnUiThread(() => ShowError(Resource.String.drug_not_found_error));
            }
        }

        void ShowError(int messageId)
        {
            new Android.Support.V7.App.AlertDialog.Builder(this)
                .SetMessage(messageId)
                .SetPositiveButton(Resource.String.ok, (sender, e) => { })
                .Show();
        }

        public void ShowBottomSheet()
        {
            new NewDrugDetailsBottomSheetDialog().Show(SupportFragmentManager, nameof(NewDrugDetailsBottomSheetDialog));
        }

        /// <summary>
        /// The toolbar's only item is the back arrow, which closes the details.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Finish();
            return true;
        }
    }
}
