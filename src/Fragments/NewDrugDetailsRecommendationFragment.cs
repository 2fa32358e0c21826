/*
 * Shows the package's GeneticInfo HTML in a WebView that does not scroll by itself. Between
 * OnStart and OnStop, it listens both to the host's view model and to the package it currently
 * holds. Any view model change moves the package listener to the view model's current package and
 * reloads. Any change on that package also reloads. Reloads run on the UI thread. The host
 * activity must implement IDrugViewDelegate.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Webkit;
using MyDrugs.ViewModels;

namespace MyDrugs.Fragments
{
    public class NewDrugDetailsRecommendationFragment : Fragment
    {
        private ViewGroup UnlinkedContainer { get; set; }
        private WebView UnlinkedWebView { get; set; }
        private IDrugViewDelegate DrugViewDelegate { get; set; }
        private DrugPackage WatchedPackage { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_new_drug_details_recommendation, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Both lookups use the same id and so return the same view. A WebView is a ViewGroup,
            // so showing the "container" shows the WebView itself.
            UnlinkedContainer = view.FindViewById<ViewGroup>(Resource.Id.recommendation_content);
            UnlinkedWebView = view.FindViewById<WebView>(Resource.Id.recommendation_content);
            UnlinkedWebView.SetScrollContainer(false);
            // Marking move events handled keeps drags from reaching the WebView. Taps and other
            // actions still pass through to the page.
            UnlinkedWebView.Touch += (sender, e) =>
            {
                e.Handled = e.Event.Action == MotionEventActions.Move;
            };
        }

        public override void OnStart()
        {
            base.OnStart();

            DrugViewDelegate.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // Remembered so that later swaps and OnStop detach from exactly the package that was
            // subscribed.
            WatchedPackage = DrugViewDelegate.ViewModel.Package;
            WatchedPackage.PropertyChanged += Package_PropertyChanged;

            // Set visible again on every start.
            UnlinkedContainer.Visibility = ViewStates.Visible;
            UpdateView(DrugViewDelegate.ViewModel.Package);
        }

        public override void OnStop()
        {
            base.OnStop();

            DrugViewDelegate.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            // The package watched now, which a swap since OnStart may have changed.
            WatchedPackage.PropertyChanged -= Package_PropertyChanged;
        }

        private void Package_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var package = sender as DrugPackage;
            Activity?.RunOnUiThread(() =>
            {
                UpdateView(package);
            });
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var package = (sender as DrugDetailViewModel)?.Package;
            // The handler moves to the new package, so its field changes reload the page too.
            WatchedPackage.PropertyChanged -= Package_PropertyChanged;
            WatchedPackage = package;
            WatchedPackage.PropertyChanged += Package_PropertyChanged;
            // Activity?. skips the reload when the fragment is no longer attached.
            Activity?.RunOnUiThread(() =>
            {
                UpdateView(package);
            });
        }

        private void UpdateView(DrugPackage package)
        {
            // A null package or a missing GeneticInfo loads an empty string, which clears the page
            // rather than keeping the old text.
            UnlinkedWebView.LoadDataWithBaseURL(null, package?.GeneticInfo?.Html ?? string.Empty, "text/html", "utf-8", null);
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
    }
}
