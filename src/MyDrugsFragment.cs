/*
 * Hosts the name search screen: a toolbar, a search field with a combined clear/voice button, and
 * the drug list. Every text change goes to NameSearchViewModel.SearchQueryChanged together with
 * the current network state. Every PropertyChanged from the view model replaces the list's adapter
 * with a new DrugsAdapter built on the UI thread. All event handlers are attached in OnResume and
 * detached in OnPause, so the screen reacts only while resumed, and OnResume resends the current
 * text to refresh results. The query survives recreation through the saved state bundle, or comes
 * from the NewInstance argument on first creation.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Speech;
using Android.Text;
using Android.Support.Design.Widget;
using Android.Views.InputMethods;
using MyDrugs.ViewModels;
using MyDrugs.Util;
using FontWeight = MyDrugs.Util.FontWeight;
using ActionMenuView = Android.Support.V7.Widget.ActionMenuView;

namespace MyDrugs
{
    [System.Obsolete]
    public class MyDrugsFragment : Android.App.Fragment
    {
        /// <summary>
        /// Request code for the speech recogniser; OnActivityResult acts only on this code.
        /// </summary>
        const int VoiceSearchResult = 0;
        const string StateSearchQueryKey = "search_query";
        const string ArgsInitialSearchQuery = "initial_query_string";
        /// <summary>
        /// Used only when the keyboard action is pressed. Shorter trimmed queries get a toast and
        /// keep the keyboard open.
        /// </summary>
        const int MinSearchLength = 3;
        /// <summary>
        /// True only while ClearSearchFocusAndHideKeyboard runs. The focus-loss handler then skips
        /// its own app bar expansion, and the method expands the bar itself after hiding the
        /// keyboard.
        /// </summary>
        bool willClearSearchFocus;

        /// <summary>
        /// The query goes into the arguments bundle; OnCreateView reads it only when there is no
        /// saved state.
        /// </summary>
        public static MyDrugsFragment NewInstance(string searchQuery)
        {
            var fragment = new MyDrugsFragment();
            
            var args = new Bundle();
            args.PutString(ArgsInitialSearchQuery, searchQuery);
            fragment.Arguments = args;

            return fragment;
        }

        AppBarLayout AppBar { get; set; }

        EditText SearchTermField { get; set; }

        ImageView SearchActionButton { get; set; }

        ActionMenuView ActionBarMenu { get; set; }

        RecyclerView DrugsList { get; set; }

        NameSearchViewModel ViewModel { get; set; }

        /// <summary>
        /// Empty, never null, including before the view exists.
        /// </summary>
        string SearchQuery => SearchTermField?.Text ?? string.Empty;

        public override void OnAttach(Android.App.Activity activity)
        {
            base.OnAttach(activity);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without this flag, OnCreateOptionsMenu would not be called and the toolbar menu
            // would stay empty.
            SetHasOptionsMenu(hasMenu: true);

            // The view model is created once per fragment instance, not per view, so it outlives
            // view recreation.
            ViewModel = new NameSearchViewModel(GetString(Resource.String.fenviza_api_url));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_search, container, attachToRoot: false);
            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            AttachToActivity(toolbar);
            AppBar = view.FindViewById<AppBarLayout>(Resource.Id.appbarlayout);
            ActionBarMenu = view.FindViewById<ActionMenuView>(Resource.Id.actionbar_action_menu_view);
            SearchTermField = view.FindViewById<EditText>(Resource.Id.edit_search_term);
            SearchActionButton = view.FindViewById<ImageView>(Resource.Id.btn_search);
            DrugsList = view.FindViewById<RecyclerView>(Resource.Id.drug_list);

            SearchTermField.Typeface = UIUtils.TypefaceForWeight(view.Context, FontWeight.Light);
            SearchTermField.SetImeActionLabel(Activity.Resources.GetString(Resource.String.txt_action_search), ImeAction.Search);
            // A saved query takes priority over the initial argument.
            if (savedInstanceState != null)
            {
                SearchTermField.Text = savedInstanceState.GetString(StateSearchQueryKey, string.Empty);
            }
            else
            {
                SearchTermField.Text = Arguments?.GetString(ArgsInitialSearchQuery, "") ?? "";
            }

            DrugsList.SetLayoutManager(new LinearLayoutManager(view.Context));
            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString(StateSearchQueryKey, SearchQuery);
        }



        /// <summary>
        /// The toolbar becomes the action bar only when the host is an AppCompatActivity.
        /// </summary>
        void AttachToActivity(Android.Support.V7.Widget.Toolbar toolbar)
        {
            if (Activity is Android.Support.V7.App.AppCompatActivity appCompatActivity)
            {
                appCompatActivity.SetSupportActionBar(toolbar);
            }
        }

        void ActionBarMenu_MenuItemClick(object sender, ActionMenuView.MenuItemClickEventArgs e)
        {
            if (e.Item.ItemId == Resource.Id.menu_settings)
            {
                StartActivity(new Intent(Activity, typeof(SettingsActivity)));
            }
        }

        /// <summary>
        /// The button has two roles. With text present it clears the field, which raises
        /// TextChanged and swaps the icon back. With an empty field it starts voice search.
        /// </summary>
        void SearchActionButton_Click(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(SearchTermField.Text))
            {
                SearchTermField.Text = string.Empty;
            }
            else
            {
                ClearSearchFocusAndHideKeyboard();
                DoVoiceSearch();
            }
        }

        void DoVoiceSearch()
        {
            var intent = new Intent(RecognizerIntent.ActionRecognizeSpeech);
            intent.PutExtra(RecognizerIntent.ExtraLanguageModel, RecognizerIntent.LanguageModelFreeForm);
            StartActivityForResult(intent, VoiceSearchResult);
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Acts only on a successful voice result with data. The first recognised phrase
            // becomes the field text, which then flows through TextChanged like typing.
            if ((requestCode == VoiceSearchResult) && (resultCode == Android.App.Result.Ok) && (data != null))
            {
                var matches = data.GetStringArrayListExtra(RecognizerIntent.ExtraResults);
                SearchTermField.Text = matches[0];
            }
        }

        /// <summary>
        /// Collapses the app bar while the field has focus to make room for results.
        /// </summary>
        void SearchTermField_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                AppBar.SetExpanded(false);
            }
            else if (!willClearSearchFocus)
            {
                AppBar.SetExpanded(true);
            }
        }

        void DrugsList_Touched(object sender, View.TouchEventArgs e)
        {
            // Leaves the touch unhandled so the list still scrolls; the touch only serves to
            // dismiss the keyboard.
            e.Handled = false;

            if (SearchTermField.HasFocus)
            {
                ClearSearchFocusAndHideKeyboard();
            }
        }

        void ClearSearchFocusAndHideKeyboard()
        {
            willClearSearchFocus = true;
            SearchTermField.ClearFocus();
            UIUtils.HideKeyboard(SearchTermField);
            AppBar.SetExpanded(true);
            willClearSearchFocus = false;
        }

        /// <summary>
        /// Subscribes every handler. The final call updates the button icon and results for
        /// whatever text is already present, such as a restored query.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            ActionBarMenu.MenuItemClick += ActionBarMenu_MenuItemClick;
            SearchActionButton.Click += SearchActionButton_Click;
            SearchTermField.FocusChange += SearchTermField_FocusChange;
            DrugsList.Touch += DrugsList_Touched;

            SearchTermField.TextChanged += HandleSearchQueryTextChanged;
            SearchTermField.EditorAction += HandleEditorAction;

            ViewModel.PropertyChanged += HandlePropertyChanged;

            AppBar.SetExpanded(true);

            SearchQueryChanged(SearchQuery);
        }

        /// <summary>
        /// Mirrors OnResume exactly so no handler stays attached to a paused fragment.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            ActionBarMenu.MenuItemClick -= ActionBarMenu_MenuItemClick;
            SearchActionButton.Click -= SearchActionButton_Click;
            SearchTermField.FocusChange -= SearchTermField_FocusChange;
            DrugsList.Touch -= DrugsList_Touched;

            SearchTermField.TextChanged -= HandleSearchQueryTextChanged;
            SearchTermField.EditorAction -= HandleEditorAction;

            ViewModel.PropertyChanged -= HandlePropertyChanged;

            // Hide keyboard if screen is navigated away from
            ClearSearchFocusAndHideKeyboard();
        }

        /// <summary>
        /// Both Search and Done are checked against the trimmed length: "ab " trims to 2 and shows
        /// the toast, while "ibu" is 3 and just hides the keyboard. Searching itself is driven by
        /// text changes, not by this action.
        /// </summary>
        protected void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if ((e.ActionId == ImeAction.Search) || (e.ActionId == ImeAction.Done))
            {
                if (SearchQuery.Trim().Length >= MinSearchLength)
                {
                    ClearSearchFocusAndHideKeyboard();
                }
                else
                {
                    var toast = Toast.MakeText(Activity, Resource.String.txt_search_term_too_short, ToastLength.Long);
                    toast.Show();
                }
            }
        }

        protected void HandleSearchQueryTextChanged(object sender, TextChangedEventArgs e)
        {
            SearchQueryChanged(SearchQuery);
        }

        /// <summary>
        /// The query argument only chooses the button icon. The view model receives the SearchQuery
        /// property, which both callers pass anyway, plus the connectivity state and a callback for
        /// the offline dialog.
        /// </summary>
        void SearchQueryChanged(string query)
        {
            var hasQuery = !string.IsNullOrEmpty(query);
            if (hasQuery)
            {
                SearchActionButton.SetImageResource(Resource.Drawable.clear);
            }
            else
            {
                SearchActionButton.SetImageResource(Resource.Drawable.ic_search_blue);
            }

            ViewModel.SearchQueryChanged(SearchQuery, UIUtils.IsConnectedToNetwork(Activity), NotifyNoInternetConnection);
        }

        void NotifyNoInternetConnection()
        {
            var dialog = new AlertDialog.Builder(Activity)
                .SetTitle(Resource.String.txt_no_active_internet_connection)
                .SetMessage(Resource.String.msg_no_active_internet_connection)
                .SetNeutralButton(Android.Resource.String.Ok, (sender, args) => { });

            dialog.Create().Show();
        }

        /// <summary>
        /// Reacts to every property name, not just result changes. Results.ToList copies the
        /// results into a new list for the adapter. SwapAdapter's true argument removes and
        /// recycles the existing row views.
        /// </summary>
        protected void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Activity.RunOnUiThread(() => {
                var viewModel = ViewModel; // Because ViewModel could be changed after run by UIThread
                DrugsList.SwapAdapter(new DrugsAdapter(
                    GetContentType(),
                    SearchQuery,
                    viewModel.IsLoading,
                    viewModel.TooShortQuery,
                    viewModel.Results.ToList()),
                    true);
            });

            // The timeout dialog is shown whenever this property is reported changed, in addition
            // to the adapter rebuild above.
            if (e.PropertyName == nameof(ViewModel.IsTimeouted))
            {
                Activity.RunOnUiThread(() => {
                    var message = Resources.GetString(Resource.String.drug_connection_timeout);
                    var dialog = new AlertDialog.Builder(Activity)
                        .SetMessage(message)
                        .SetNeutralButton(Android.Resource.String.Ok, (_, __) => { });
                    dialog.Show();
                });
            }
        }

        /// <summary>
        /// Priority order: favourites over VNR search over name search.
        /// </summary>
        DrugsAdapter.ContentType GetContentType()
        {
            if (ViewModel.IsFavouriteDrugs)
            {
                return DrugsAdapter.ContentType.Favourites;
            }

            if (ViewModel.IsVnrSearch)
            {
                return DrugsAdapter.ContentType.VnrSearch;
            }

            return DrugsAdapter.ContentType.NameSearch;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // Items go into the toolbar's own ActionMenuView rather than the options menu passed
            // in; both are cleared so nothing appears twice.
            menu.Clear();
            ActionBarMenu.Menu.Clear();
            inflater.Inflate(Resource.Menu.mydrugsmenu, ActionBarMenu.Menu);
        }
    }
}
