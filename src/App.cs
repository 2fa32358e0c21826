/*
 * Holds one shared MainViewModel, which Init creates from a context and a FileSystemService.
 */
using Android.Content;
using MyDrugs.Util;
using MyDrugs.ViewModels;

namespace MyDrugs
{
	public static class App
	{
		public static MainViewModel MainViewModel;

		public static void Init(Context ctx)
		{
			MainViewModel = new MainViewModel(ctx, new FileSystemService());
		}
	}
}
