/*
 * Lets the user tick drugs from MainViewModel.MyDrugPackages and then remove the ticked ones. The
 * ticks live in CheckedItems, and the adapter reads that set through a predicate. Each item click
 * toggles the item's membership, refreshes the count label and redraws the list. The remove button
 * deletes each ticked package's cached specification file and its entry in MyDrugPackages, then
 * closes the activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MyDrugs.Util;
using MyDrugs.ViewModels;

namespace MyDrugs
{
	[Activity(Label = "", Theme = "@style/Theme.Fenviza.WithBack")]
	public class EditDrugListActivity : Activity
	{
		protected HashSet<DrugDosageInfo> CheckedItems { get; set; }
		protected TextView SelectedCount { get; set; }
		private SelectableDrugPackageAdapter ListAdapter { get; set; }

		/// <summary>
		/// Below KitKat this clears the content FrameLayout's foreground; on later versions it sets
		/// will-not-draw on the decor view's first child.
		/// </summary>
		public void DisableActionbarShadow()
		{
			if (Build.VERSION.SdkInt < BuildVersionCodes.Kitkat)
			{
				View v = FindViewById(Android.Resource.Id.Content);
				if (v is FrameLayout)
				{
					(v as FrameLayout).Foreground = null;
				}
			}
			else
			{
				View child = ((ViewGroup)Window.DecorView).GetChildAt(0);
				child.SetWillNotDraw(true);
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.EditList);
			UIUtils.DisableActionbarShadowInPreLollipop(this);
			UIUtils.SetStatusBarColorInLollipop(this);
			UIUtils.AdjustTitlePaddingBeforeLollipop(this);
			UIUtils.InitActionBarWithBack(this);

			CheckedItems = new HashSet<DrugDosageInfo>();

			var listView = FindViewById<ListView>(Android.Resource.Id.List);

			// ToList takes a snapshot, so the rows shown here do not follow later changes to
			// MyDrugPackages.
			ListAdapter = new SelectableDrugPackageAdapter(this, App.MainViewModel.MyDrugPackages.ToList(), x => CheckedItems.Contains(x));
			listView.Adapter = ListAdapter;
			listView.ItemClick += HandleItemClick;

			SelectedCount = FindViewById<TextView>(Resource.Id.selected_count);
			SelectedCount.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Regular);

			var removeButton = FindViewById<Button>(Resource.Id.remove);
			removeButton.Click += HandleRemoveClick;
			removeButton.Typeface = UIUtils.TypefaceForWeight(this, FontWeight.Medium);
		}

		private void HandleRemoveClick(object sender, EventArgs e)
		{
			foreach (DrugDosageInfo checkedItem in CheckedItems)
			{
				DrugPackage.RemoveCachedSpecificationFile(checkedItem.Package.Vnr);
				App.MainViewModel.MyDrugPackages.Remove(checkedItem);
			}
			Finish();
		}

		/// <summary>
		/// Picks the label from the count: 0 gives the prompt string, 1 gives the singular string,
		/// and a count of 3 formats xDrugsSelected with 3.
		/// </summary>
		protected string TextForCount
		{
			get
			{
				var count = CheckedItems.Count;

				if (count == 0)
				{
					return Resources.GetString(Resource.String.selectDrugsToRemove);
				}

				if (count == 1)
				{
					return Resources.GetString(Resource.String.oneDrugSelected);
				}

				return string.Format(Resources.GetString(Resource.String.xDrugsSelected), count);
			}
		}

		protected void HandleItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			var item = ListAdapter?.GetItem(e.Position);

			if (item != null)
			{
				// Because this is a HashSet toggle, clicking the same row twice adds the item and
				// then removes it.
				if (CheckedItems.Contains(item))
				{
					CheckedItems.Remove(item);
				}
				else
				{
					CheckedItems.Add(item);
				}
				SelectedCount.Text = TextForCount;
				// The redraw makes the adapter run the predicate again, so the checkbox images
				// match the set.
				ListAdapter.NotifyDataSetChanged();
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Finish();
			return true;
		}
	}
}
