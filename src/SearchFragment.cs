/*
 * Base fragment that re-raises a search bar's selection change as its own SelectionChanged event,
 * with itself as sender.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using MyDrugs.Views;

namespace MyDrugs
{
	public class SearchFragment : Fragment
	{
		public event EventHandler<SearchBarSelectionEventArgs> SelectionChanged;

		protected void HandleSelectionChanged(object sender, SearchBarSelectionEventArgs e)
		{
			if (SelectionChanged != null) {
				SelectionChanged (this, e);
			}

		}
	}
}
