/*
 * Accepts a six-character VNR and opens the drug details screen for it. HandleTextChanged mirrors
 * the field's text into searchTerm, and the keyboard search action checks that value. The shared
 * search bar is preselected to its VNR entry, and its selection changes are re-raised through the
 * base class.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Views;
using Android.Text;
using Android.Widget;
using Android.Views.InputMethods;
using Android.App;
using MyDrugs.Util;
using MyDrugs.Views;

namespace MyDrugs
{
	public class VnrSearchFragment : SearchFragment
	{
		/// <summary>
		/// Index of the VNR button in the search bar, taken from the selection enum so the two stay
		/// aligned.
		/// </summary>
		const int VnrSearchBarIndex = (int)SearchBarSelectionEventArgs.Selection.Vnr;

		EditText searchTermField;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{	
			base.OnCreateView (inflater, container, savedInstanceState);
			var view = inflater.Inflate (Resource.Layout.fragment_search_vnr, container, false);

			var searchBar = view.FindViewById<SearchBar> (Resource.Id.search_bar);
			searchBar.SelectedButton = VnrSearchBarIndex;
			searchBar.SelectionChanged += HandleSelectionChanged;

			searchTermField = 
				view.FindViewById<EditText> (Resource.Id.edit_search_term);
			
			searchTermField.Typeface = 
				UIUtils.TypefaceForWeight (this.Activity, FontWeight.Light);

			searchTermField.TextChanged += HandleTextChanged;
			searchTermField.EditorAction += HandleEditorAction;
			searchTermField.SetImeActionLabel (this.Activity.Resources.GetString (Resource.String.txt_action_search), 
			                                   ImeAction.Search);

			return view;
		}

		public override void OnResume ()
		{
			base.OnResume ();

			// Each resume focuses the field and asks for the soft keyboard, with the window
			// resizing around it.
			this.Activity.Window.SetSoftInputMode (SoftInput.StateVisible | SoftInput.AdjustResize);
			searchTermField.RequestFocus ();
			var inputMgr = (InputMethodManager)this.Activity.GetSystemService (Context.InputMethodService);
			inputMgr.ShowSoftInput (searchTermField, ShowFlags.Implicit);
		}

		public override void OnStart ()
		{
			base.OnStart ();
			// Each start clears the field; the resulting TextChanged also resets searchTerm to
			// empty.
			searchTermField.Text = "";
		}

		protected void HandleEditorAction (object sender, TextView.EditorActionEventArgs e)
		{
			if (e.ActionId == ImeAction.Search) 
			{
				// Requires exactly 6 characters with no trimming, so "123456" proceeds and "12345"
				// shows the wrong-length dialog. The no-connection callback passed is empty.
				if (searchTerm.Length == 6)
				{
					if (UIUtils.CheckNetworkConnectivityOrInvoke (Activity, () => { }))
					{
						var intent = new Intent (this.Activity, typeof(DrugDetailsActivity));
						// The VNR and a false IsBarcode flag are passed to the details activity as
						// intent extras.
						intent.PutExtra ("vnr", searchTerm);
						intent.PutExtra ("IsBarcode", false);
						this.Activity.StartActivity (intent);
					}
				}
				else
				{
					var dialog = new AlertDialog.Builder (this.Activity)
						.SetMessage (Resources.GetString (Resource.String.txt_wrong_vnr_length))
						.SetNeutralButton (Android.Resource.String.Ok, (_, __) => {});
					dialog.Show ();
				}
			}
		}

		protected void HandleTextChanged (object sender, TextChangedEventArgs e)
		{
			searchTerm = e.Text.ToString ();
		}

		string searchTerm = "";
	}
}
