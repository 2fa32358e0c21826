/*
 * Process-wide setup: on start it calls App.Init with the application context, so MainViewModel
 * exists before any activity reads it.
 */
using System;
using Android.App;
using Android.Runtime;

namespace MyDrugs
{
	[Application(Theme = "@style/Theme.Fenviza", Icon = "@drawable/launcher_icon", Label = "@string/app_name")]
	public class MyDrugsApplication : Application
	{
		public MyDrugsApplication(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

		public override void OnCreate()
		{
			base.OnCreate();
			App.Init(ApplicationContext);
		}
	}
}
