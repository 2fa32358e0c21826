/*
 * Shows one information page whose title resource, image resource and body text all come from the
 * intent extras TitleResource, ImageResource and text.
 */
using Android.App;
using Android.OS;
using MyDrugs.Util;
using Android.Views;
using Android.Widget;

namespace MyDrugs
{
	[Activity(Label = "", Theme = "@style/Theme.Fenviza.WithBack")]
	public class DrugSpecialInformationActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.DrugSpecialInformation);
			UIUtils.SetStatusBarColorInLollipop(this);
			UIUtils.AdjustTitlePaddingBeforeLollipop(this);
			UIUtils.InitActionBarWithBack(this);

			var title = Intent.GetIntExtra("TitleResource", 0);
			var image = Intent.GetIntExtra("ImageResource", 0);
			var text = Intent.GetStringExtra("text");

			// SetTitle is given a resource id rather than a string, so the caller must put a
			// string resource id into TitleResource.
			SetTitle(title);

			var imageView = FindViewById<ImageView>(Resource.Id.information_image);
			imageView.SetImageResource(image);

			var informationText = FindViewById<TextView>(Resource.Id.information_text);
			informationText.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Regular);
			informationText.Text = text;
		}

		/// <summary>
		/// Any menu item, including the back arrow set up in OnCreate, closes the page.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Finish();

			return true;
		}
	}
}
