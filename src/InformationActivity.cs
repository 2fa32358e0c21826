/*
 * Shows an about page: it sets the title, applies font weights to its labels and fills a version
 * line from the installed package. Any menu item closes it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using MyDrugs.Util;
using Android.Views;
using Android.Widget;

namespace MyDrugs
{
	[Activity(Label = "", Theme = "@style/Theme.Fenviza.WithBack")]
	public class InformationActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetTitle(Resource.String.informationActionbarTitle);
			SetContentView(Resource.Layout.Information);
			UIUtils.SetStatusBarColorInLollipop(this);
			UIUtils.AdjustTitlePaddingBeforeLollipop(this);
			UIUtils.InitActionBarWithBack(this);

			var appName = FindViewById<TextView>(Resource.Id.button_text);
			appName.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Bold);
			var applicationLabel = FindViewById<TextView>(Resource.Id.applicationLabel);
			applicationLabel.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Bold);
			var email = FindViewById<TextView>(Resource.Id.dev);
			email.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Bold);

			var version = FindViewById<TextView>(Resource.Id.version);
			version.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Regular);
			// Flags 0 asks PackageManager for basic package info, which is enough to read
			// VersionName.
			PackageInfo info = PackageManager.GetPackageInfo(PackageName, 0);
			// The name fills the {0} slot of the version string resource, so a format of "Version
			// {0}" with version name 1.2 shows "Version 1.2".
			version.Text = String.Format(GetString(Resource.String.version), info.VersionName);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Finish();

			return true;
		}
	}
}
