/*
 * Shows the host's current package Html in a WebView with JavaScript enabled. Outside links go
 * through FenvizaWebViewClient to the activity. A floating button asks the host to show the bottom
 * sheet. Between OnStart and OnStop, the fragment listens to the view model and to the package it
 * currently holds. A view model change moves the package listener to the new package and
 * re-renders, and a package change re-renders too, on the UI thread. The host activity must
 * implement IDrugViewDelegate.
 */
using System.ComponentModel;
using System.Text;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MyDrugs.Adapters;
using MyDrugs.Util;
using MyDrugs.ViewModels;

namespace MyDrugs.Resources.layout
{
    public class NewDrugDetailsFragment : Android.App.Fragment
    {
        private WebView _content;
        private Android.Support.Design.Widget.FloatingActionButton _addActionButton;
        /// <summary>
        /// The package whose PropertyChanged this fragment is subscribed to; it can differ from the
        /// one seen in OnStart.
        /// </summary>
        private DrugPackage _watchedPackage;

        private IDrugViewDelegate DrugViewDelegate { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_new_drug_details, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _content = view.FindViewById<WebView>(Resource.Id.drug_details_content);
            // Equals "utf-8", the same encoding that UpdateHtmlContent passes for each load.
            _content.Settings.DefaultTextEncodingName = Encoding.UTF8.BodyName;
            _content.Settings.JavaScriptEnabled = true;
            _content.SetWebViewClient(new FenvizaWebViewClient
            {
                Activity = Activity
            });

            _addActionButton = view.FindViewById<Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.add_action_button);
            _addActionButton.Click += (e, o) =>
            {
                // ?. lets a click after detach do nothing instead of throwing.
                DrugViewDelegate?.ShowBottomSheet();
            };
        }

        private void Package_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var package = sender as DrugPackage;
            Activity?.RunOnUiThread(() =>
            {
                UpdateHtmlContent(package);
            });
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var package = (sender as DrugDetailViewModel)?.Package;
            // The handler moves to the new package, so its field changes update the page too.
            _watchedPackage.PropertyChanged -= Package_PropertyChanged;
            _watchedPackage = package;
            _watchedPackage.PropertyChanged += Package_PropertyChanged;
            // Activity?. skips the render when the fragment is no longer attached.
            Activity?.RunOnUiThread(() =>
            {
                UpdateHtmlContent(package);
            });
        }

        /// <summary>
        /// A null package or empty Html leaves the page already shown. For example, a package whose
        /// Html is still "" keeps the previous drug's content until its Html arrives.
        /// </summary>
        private void UpdateHtmlContent(DrugPackage package)
        {
            if (!string.IsNullOrEmpty(package?.Html))
            {
                _content.LoadDataWithBaseURL(null, package?.Html, "text/html", "utf-8", null);
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            DrugViewDelegate.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            _watchedPackage = DrugViewDelegate.ViewModel.Package;
            _watchedPackage.PropertyChanged += Package_PropertyChanged;

            // Initial render for a package that already has Html before any change event.
            UpdateHtmlContent(DrugViewDelegate?.ViewModel?.Package);
        }

        public override void OnStop()
        {
            base.OnStop();

            DrugViewDelegate.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            // Removes the handler from the package watched now, which a swap since OnStart may
            // have changed.
            _watchedPackage.PropertyChanged -= Package_PropertyChanged;
        }

        /// <summary>
        /// Both overloads set the delegate for hosts that call only one of them; a host without the
        /// interface gives null.
        /// </summary>
        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
            DrugViewDelegate = context as IDrugViewDelegate;
        }

        public override void OnAttach(Android.App.Activity activity)
        {
            base.OnAttach(activity);
            DrugViewDelegate = activity as IDrugViewDelegate;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            DrugViewDelegate = null;
        }
    }
}
