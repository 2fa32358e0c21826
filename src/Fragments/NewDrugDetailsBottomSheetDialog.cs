/*
 * Bottom sheet with three actions on the host's current drug package: add to favourites, show
 * specification and send specification. The host activity must implement IDrugViewDelegate,
 * because OnStart, OnStop and the actions use it without a null check. All actions start hidden.
 * UpdateActionVisibility reveals them on view creation and again whenever the package raises
 * PropertyChanged, always on the UI thread. Each action that succeeds dismisses the sheet. A
 * missing network connection instead shows an alert and leaves the sheet open.
 */
using System;
using System.IO;
using Android.OS;
using Android.Views;
using Android.Widget;
using MyDrugs.Util;
using Android.Support.V7.App;
using Android.App;
using System.ComponentModel;
using MyDrugs.ViewModels;
using Android.Content;
using Java.Lang;
using Android.Support.Design.Widget;

namespace MyDrugs.Fragments
{
    public class NewDrugDetailsBottomSheetDialog : BottomSheetDialogFragment
    {
        private View _addToFavourites;
        private View _showSpecification;
        private View _sendSpecification;

        private IDrugViewDelegate DrugViewDelegate { get; set; }

        /// <summary>
        /// Both OnAttach overloads set the delegate, because older platforms call only the Activity
        /// overload. The as-cast yields null if the host does not implement the interface.
        /// </summary>
        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
            DrugViewDelegate = context as IDrugViewDelegate;
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            DrugViewDelegate = activity as IDrugViewDelegate;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            DrugViewDelegate = null;
        }

        /// <summary>
        /// The event can come from any thread. Activity?. skips the update once the fragment has
        /// lost its activity.
        /// </summary>
        private void Package_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                UpdateActionVisibility(sender as DrugPackage);
            });
        }

        /// <summary>
        /// Only ever shows actions and never hides them, so a null or invalid package leaves the
        /// current state. A package already among favourites keeps "add" hidden. A package without
        /// SpcURL keeps both specification actions hidden, which also keeps ShowSpecification's
        /// SpcURL.ToString() off a null value.
        /// </summary>
        private void UpdateActionVisibility(DrugPackage package)
        {
            if (package?.IsValid != true)
            {
                return;
            }

            if (!App.MainViewModel.MyDrugPackages.ContainsDrug(package))
            {
                _addToFavourites.Visibility = ViewStates.Visible;
            }
            if (package.SpcURL != null)
            {
                _sendSpecification.Visibility = ViewStates.Visible;
                _showSpecification.Visibility = ViewStates.Visible;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            // Paired with the removal in OnStop, so updates only arrive while the sheet is
            // started.
            DrugViewDelegate.ViewModel.Package.PropertyChanged += Package_PropertyChanged;
        }

        public override void OnStop()
        {
            base.OnStop();
            DrugViewDelegate.ViewModel.Package.PropertyChanged -= Package_PropertyChanged;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_new_drug_details_bottom_sheet_dialog, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _addToFavourites = view.FindViewById(Resource.Id.menu_add_to_favourites);
            _sendSpecification = view.FindViewById(Resource.Id.menu_send_spc);
            _showSpecification = view.FindViewById(Resource.Id.menu_show_spc);
            _addToFavourites.Visibility = ViewStates.Gone;
            _sendSpecification.Visibility = ViewStates.Gone;
            _showSpecification.Visibility = ViewStates.Gone;

            SetActionTitleStyles(Activity, view.FindViewById<TextView>(Resource.Id.menu_add_to_favourites_text));
            SetActionTitleStyles(Activity, view.FindViewById<TextView>(Resource.Id.menu_show_spc_text));
            SetActionTitleStyles(Activity, view.FindViewById<TextView>(Resource.Id.menu_send_spc_text));

            _addToFavourites.Click += (sender, e) => AddToFavourites();
            _sendSpecification.Click += (sender, e) => SendSpecification();
            _showSpecification.Click += (sender, e) => ShowSpecification();

            // Covers a package that is already valid before any PropertyChanged arrives.
            UpdateActionVisibility(DrugViewDelegate.ViewModel.Package);
        }

        private static TextView SetActionTitleStyles(Context ctx, TextView textView)
        {
            textView.Typeface = UIUtils.TypefaceForWeight(ctx, FontWeight.Regular);
            return textView;
        }

        private void AddToFavourites()
        {
            var package = DrugViewDelegate.ViewModel.Package;
            var myDrugs = App.MainViewModel.MyDrugPackages;
            // The duplicate check means repeated taps add the package once. The toast still
            // appears each time.
            var alreadyExists = myDrugs.ContainsDrug(package);
            if (!alreadyExists)
            {
                myDrugs.AddDrug(package);
            }
            var successText = Toast.MakeText(Activity, Resource.String.added_to_favourites, ToastLength.Short);
            successText.Show();
            // The same Vnr is what IsSpecificationCached later uses to look for a local copy.
            DrugPackage.DownloadSpecificationPdfFileForLaterUse(package.SpcURL, package.Vnr);
            Dismiss();
        }

        private void SendSpecification()
        {
            var connected = UIUtils.IsConnectedToNetwork(Activity);
            if (connected)
            {
                var email = new Intent(Intent.ActionSend);
                // A recipient is set only when the user's email is known; otherwise the mail app
                // asks for one.
                if (!string.IsNullOrEmpty(App.MainViewModel.Email))
                {
                    email.PutExtra(Intent.ExtraEmail, new string[] { App.MainViewModel.Email });
                }
                // The subject resource is formatted with the package name, and the body resource
                // with the specification URL.
                email.PutExtra(Intent.ExtraSubject, string.Format(Resources.GetString(Resource.String.spc_email_title), DrugViewDelegate.ViewModel.Package.Name));
                email.PutExtra(Intent.ExtraText, string.Format(Resources.GetString(Resource.String.spc_email_text), DrugViewDelegate.ViewModel.Package.SpcURL));

                // The message/rfc822 type asks Android for apps that send email messages.
                email.SetType("message/rfc822");
                StartActivity(email);
                Dismiss();
                return;
            }

            // Offline: the close button has an empty handler and only dismisses the alert.
            new Android.Support.V7.App.AlertDialog.Builder(Activity)
            .SetMessage(Resource.String.check_network_connection)
            .SetPositiveButton(Resource.String.close, (e, o) => { })
            .Create().Show();
        }

        private void ShowSpecification()
        {
            var connected = UIUtils.IsConnectedToNetwork(Activity);
            // A locally cached specification file lets the reader open even without a network.
            var isCached = IsSpecificationCached(DrugViewDelegate.ViewModel.Package.Vnr);

            if (connected || isCached)
            {
                var package = DrugViewDelegate.ViewModel.Package;
                var isFavourite = App.MainViewModel.MyDrugPackages.ContainsDrug(package);

                var readerIntent = new Intent(Activity, typeof(ReaderActivity));
                // The reader receives the favourite flag, the specification URL as a string and
                // the Vnr under these exact keys.
                readerIntent.PutExtra("isFavourite", isFavourite);
                readerIntent.PutExtra("SpcUrl", package.SpcURL.ToString());
                readerIntent.PutExtra("vnr", package.Vnr);
                StartActivity(readerIntent);

                Dismiss();
                return;
            }

            new Android.Support.V7.App.AlertDialog.Builder(Activity)
            .SetTitle(Resource.String.connection_error_heading)
            .SetMessage(Resource.String.no_internet_connection_could_show_spc)
            .SetPositiveButton(Resource.String.close, (e, o) => { })
            .Create().Show();
        }

        /// <summary>
        /// Only the file's existence is checked, not its contents.
        /// </summary>
        private static bool IsSpecificationCached(string vnr)
        {
            return File.Exists(DrugPackage.GetLocalSpecificationPath(vnr));
        }
    }
}
