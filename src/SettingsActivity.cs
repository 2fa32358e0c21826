/*
 * Settings screen with a toolbar, an information button, a feedback button and an email field. The
 * email field is prefilled from MainViewModel.Email and writes back to it when the keyboard's Done
 * action fires. After saving, the keyboard is hidden, focus moves to the main content and a short
 * toast confirms. Feedback opens an email send intent whose subject carries the installed version
 * name, and information opens InformationActivity. Any options item, including the up arrow,
 * finishes the activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V7.App;
using MyDrugs.Util;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace MyDrugs
{
	[Activity(Label = "", Theme = "@style/Theme.MyDrugs.WhiteText", WindowSoftInputMode = SoftInput.AdjustPan)]
	public class SettingsActivity : AppCompatActivity
	{
		private EditText _emailField;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetTitle(Resource.String.settings);
			SetContentView(Resource.Layout.Settings);

			Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar_actionbar);
			// The toolbar must be set as the support action bar before SupportActionBar is used on
			// the next lines.
			SetSupportActionBar(toolbar);
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			TextView titleView = FindViewById<TextView>(Resource.Id.label);
			titleView.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Regular);
			Button informationButton = FindViewById<Button>(Resource.Id.information_button);
			Button feedbackButton = FindViewById<Button>(Resource.Id.feedback_button);
			informationButton.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Regular);
			feedbackButton.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Regular);
			informationButton.Click += HandleInformationClick;
			feedbackButton.Click += HandleFeedbackClick;
			_emailField = FindViewById<EditText>(Resource.Id.email_field);
			_emailField.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Regular);
			_emailField.EditorAction += HandleEditorAction;
			// The Done key gets a custom label, and HandleEditorAction saves only for that same
			// Done action id.
			_emailField.SetImeActionLabel(Resources.GetString(Resource.String.settings_save_email), ImeAction.Done);
			_emailField.ClearFocus();
			// A saved email replaces the field text only when it is non-empty; otherwise the field
			// keeps whatever the layout gives it.
			if (!String.IsNullOrEmpty(App.MainViewModel.Email))
			{
				_emailField.Text = App.MainViewModel.Email;
			}
		}

		/// <summary>
		/// The dialog's OK button does nothing beyond closing the dialog.
		/// </summary>
		private void ShowOkAlertDialogWith(int titleId, int messageId)
		{
			new Android.Support.V7.App.AlertDialog.Builder(this) //the activity is the context
				.SetTitle(titleId) //alert title
				.SetMessage(messageId) //alert message
				.SetPositiveButton(Resource.String.ok, (e, o) =>
				{ })
				.Create()
				.Show();
		}

		protected void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			if (e.ActionId == ImeAction.Done)
			{
				var edittext = sender as EditText;
				// The email is saved only on Done, so typing without pressing Done leaves Email
				// unchanged.
				App.MainViewModel.Email = edittext.Text;

				//hide keyboard
				var input = GetSystemService(InputMethodService) as InputMethodManager;
				// The focused view's window token selects the window whose keyboard is hidden.
				// Focus then moves to main_content so the field no longer holds it.
				input.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
				FindViewById<View>(Resource.Id.main_content).RequestFocus();
				Toast savedToast = Android.Widget.Toast.MakeText(this, Resource.String.settings_email_saved, Android.Widget.ToastLength.Short);
				savedToast.Show();
			}
		}

		protected void HandleFeedbackClick(object sender, EventArgs e)
		{
			Intent emailIntent = new Intent(Android.Content.Intent.ActionSend);
			emailIntent.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { "info@company.example" });
			PackageInfo info = PackageManager.GetPackageInfo(PackageName, 0);
			string versionName = info.VersionName;
			// The installed VersionName goes into the {0} slot of the subject text.
			emailIntent.PutExtra(Android.Content.Intent.ExtraSubject, string.Format("Palaute Lääkkeeni Android-sovelluksesta, versio {0}", versionName));
			// The message/rfc822 type limits the chooser to apps that handle email messages.
			emailIntent.SetType("message/rfc822");
			StartActivity(emailIntent);
		}

		protected void HandleInformationClick(object sender, EventArgs e)
		{
			Intent informationIntent = new Intent(this, typeof(InformationActivity));
			StartActivity(informationIntent);
		}

		private void HandleGeneticHelpClick(object sender, EventArgs e)
		{
			// Opens the given web address in whichever app handles view intents for it.
			Android.Net.Uri myUri = Android.Net.Uri.Parse("http://www.genestore.example");
			var menuBrowserIntent = new Intent(Intent.ActionView, myUri);
			StartActivity(menuBrowserIntent);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Finish();

			return true;
		}
	}
}
