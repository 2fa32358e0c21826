/*
 * Binds DrugDosageInfo items to list rows, showing each package's name, a second info line, the
 * holder and the active ingredients with set font weights and sizes. The base adapter reuses
 * convertView when the list passes one in and inflates the chosen layout only when it does not.
 * SelectableDrugPackageAdapter builds on that same row and then sets a checkbox image from a
 * predicate the caller supplies. The caller therefore owns the selection state and must call
 * NotifyDataSetChanged after changing it.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MyDrugs.Util;
using MyDrugs.ViewModels;

namespace MyDrugs
{
	public class DrugPackageAdapter : ArrayAdapter<DrugDosageInfo>
	{
		/// <summary>
		/// This is the layout inflated for new rows, and it stays 0 when the context-only
		/// constructor is used.
		/// </summary>
		int _searchListResourceId;

		public DrugPackageAdapter(Context context, IList<DrugDosageInfo> items, int listItemResourceId = Resource.Layout.MyPackageListItemLarger) :
			base(context, Resource.Id.namelabel, items)
		{
			_searchListResourceId = listItemResourceId;
		}

		public DrugPackageAdapter(Context context) : base(context, Resource.Id.namelabel)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (convertView == null)
			{
				LayoutInflater inflater = (LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService);

				// Passing parent with attachToRoot false lets the row take its layout params from
				// the ListView while leaving attachment to the list.
				convertView = inflater.Inflate(_searchListResourceId, parent, false);
			}

			TextView nameView = convertView.FindViewById<TextView>(Resource.Id.namelabel);
			TextView infoLabel = convertView.FindViewById<TextView>(Resource.Id.info);
			TextView mahLabel = convertView.FindViewById<TextView>(Resource.Id.mah);
			TextView activeIngredientLabel = convertView.FindViewById<TextView>(Resource.Id.activeIngredients);
			// Styling runs on every call, whether the row is new or reused, so every row ends up
			// with these weights and sp sizes.
			nameView.Typeface = UIUtils.TypefaceForWeight(convertView.Context, FontWeight.Bold);
			nameView.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
			infoLabel.Typeface = UIUtils.TypefaceForWeight(convertView.Context, FontWeight.Regular);
			infoLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
			mahLabel.Typeface = UIUtils.TypefaceForWeight(convertView.Context, FontWeight.Medium);
			mahLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
			activeIngredientLabel.Typeface = UIUtils.TypefaceForWeight(convertView.Context, FontWeight.Medium);
			activeIngredientLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);

			DrugPackage item = GetItem(position)?.Package;

			// When TradenameAndStrength is empty, the row falls back to the NameAndInfo pair, with
			// Item1 as the name and Item2 as the info line; otherwise the info line shows
			// DrugForm.
			if (string.IsNullOrEmpty(item.TradenameAndStrength))
			{
				var nameAndInfo = item?.NameAndInfo;
				nameView.Text = nameAndInfo?.Item1?.UppercaseFirst();
				infoLabel.Text = nameAndInfo?.Item2?.UppercaseFirst();
			}
			else
			{
				nameView.Text = item.TradenameAndStrength.UppercaseFirst();
				infoLabel.Text = item.DrugForm.UppercaseFirst();
			}

			mahLabel.Text = item?.MarketAuthorizationHolder;
			activeIngredientLabel.Text = item?.ActiveIngredients;
			return convertView;
		}
	}

	public class SelectableDrugPackageAdapter : DrugPackageAdapter
	{
		/// <summary>
		/// This is called once for each row drawn, to decide whether that row's item shows the
		/// checked image.
		/// </summary>
		private readonly System.Func<DrugDosageInfo, bool> _checked;
		public SelectableDrugPackageAdapter(Context context, IList<DrugDosageInfo> items, System.Func<DrugDosageInfo, bool> checkedFunc) :
			base(context, items, Resource.Layout.SelectableMyPackageListItemLarger)
		{
			_checked = checkedFunc;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = base.GetView(position, convertView, parent);

			var checkBox = view.FindViewById<ImageView>(Resource.Id.checkbox_image);

			// EditDrugListActivity, for example, passes x => CheckedItems.Contains(x), so an item
			// in that set gets Checkbox_checked_large and any other item gets Checkbox_large.
			if (_checked(GetItem(position)))
			{
				checkBox.SetImageResource(Resource.Drawable.Checkbox_checked_large);
			}
			else
			{
				checkBox.SetImageResource(Resource.Drawable.Checkbox_large);
			}

			return view;
		}
	}
}
