/*
 * Static Android UI helpers. They hide the soft keyboard and set up the action bar and status bar
 * depending on API level. They also convert dp to pixels, check network connectivity (optionally
 * alerting the user) and load typefaces from assets. Typefaces are cached per weight in a static
 * dictionary that lasts for the process.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V7.App;
using System;

namespace MyDrugs.Util
{
    public static class UIUtils
    {
        /// <summary>
        /// Extension method; a null view is a no-op.
        /// </summary>
        public static void HideKeyboard(this View view)
        {
            if (view != null)
            {
                var imm = (InputMethodManager) view.Context.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// On Lollipop and later, the layout must contain a Toolbar with id toolbar, which becomes
        /// the action bar. Older versions configure the activity's existing ActionBar instead.
        /// </summary>
        public static void InitActionBarWithBack(Activity activity)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                var actionBar = activity.FindViewById<Toolbar>(Resource.Id.toolbar);
                actionBar.SetNavigationIcon(Resource.Drawable.ic_action_back);
                actionBar.PopupTheme = Android.Resource.Style.ThemeOverlayMaterialLight;
                activity.SetActionBar(actionBar);
            }
            else
            {
                activity.ActionBar.SetHomeButtonEnabled(true);
                activity.ActionBar.SetDisplayHomeAsUpEnabled(false);
                activity.ActionBar.SetIcon(Resource.Drawable.ic_action_back);
            }
        }

        public static void SetStatusBarColorInLollipop(Activity activity)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                // Only lets the window draw system bar backgrounds; no colour is set here.
                activity.Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            }
        }

        /// <summary>
        /// Below KitKat, this clears the content frame's foreground. On KitKat, it stops the decor
        /// view's first child from drawing. Lollipop and later are left untouched.
        /// </summary>
        public static void DisableActionbarShadowInPreLollipop(Activity activity)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Kitkat)
            {
                var content = activity.FindViewById(Android.Resource.Id.Content);
                if (content is FrameLayout)
                {
                    ((FrameLayout) content).Foreground = null;
                }
            }
            else if (Build.VERSION.SdkInt == BuildVersionCodes.Kitkat)
            {
                var root = (ViewGroup) activity.Window.DecorView;
                var shadow = root.GetChildAt(0);
                shadow.SetWillNotDraw(true);
            }
        }

        public static void AdjustTitlePaddingBeforeLollipop(Activity activity)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                var homeIcon = (ImageView) activity.FindViewById(Android.Resource.Id.Home);
                // Adds 30dp of right padding after the home icon; left, top and bottom are zeroed.
                homeIcon.SetPadding(0, 0, DpToPx(activity, 30), 0);
            }
        }

        public static int DpToPx(Context ctx, float dp)
        {
            var density = ctx.Resources.DisplayMetrics.Density;
            // Adding 0.5 before truncation rounds positive values to the nearest pixel. At density
            // 1.5, 10dp gives 15.5, which becomes 15. 11dp gives 17.0, which becomes 17.
            return (int) (dp*density + 0.5f);
        }

        /// <summary>
        /// Returns false at once when offline, while the dialog is still showing. networkFailed
        /// runs only if the user presses OK, not if the dialog is closed another way. When online,
        /// it returns true and shows nothing.
        /// </summary>
        public static bool CheckNetworkConnectivityOrInvoke(Context ctx, Action networkFailed)
        {
            if (!IsConnectedToNetwork(ctx))
            {
                var builder = new Android.App.AlertDialog.Builder(ctx)
                .SetTitle(Resource.String.connection_error_heading)
                .SetMessage(Resource.String.no_network_connectivity)
                .SetNeutralButton(Android.Resource.String.Ok, (_, __) =>
                {
                    networkFailed();
                });

                builder.Create().Show();

                return false;
            }

            return true;
        }

        public static bool IsConnectedToNetwork(Context ctx)
        {
            var connectivityManager = ctx.GetSystemService(Context.ConnectivityService) as ConnectivityManager;
            var activeConnection = connectivityManager.ActiveNetworkInfo;
            // No active network, or one not currently available, counts as offline.
            if ((activeConnection == null) || !activeConnection.IsAvailable)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared across all contexts; each weight is loaded from the assets of whichever context
        /// first asks for it.
        /// </summary>
        private static Dictionary<FontWeight, Typeface> typefaces = new Dictionary<FontWeight, Typeface>();

        public static Typeface TypefaceForWeight(Context ctx, FontWeight weight)
        {
            if (!typefaces.ContainsKey(weight))
            {
                var fontPath = "";
                switch (weight)
                { 
                    case FontWeight.Light:
                        fontPath = "fonts/Roboto-Light.ttf";
                        break;
                    case FontWeight.Medium:
                        fontPath = "fonts/Roboto-Medium.ttf";
                        break;
                    case FontWeight.Regular:
                        fontPath = "fonts/Roboto-Regular.ttf";
                        break;
                    case FontWeight.Bold:
                        fontPath = "fonts/Roboto-Bold.ttf";
                        break;
                    case FontWeight.CondensedLight:
                        fontPath = "fonts/RobotoCondensed-Light.ttf";
                        break;
                    case FontWeight.CondensedRegular:
                        fontPath = "fonts/RobotoCondensed-Regular.ttf";
                        break;
                    case FontWeight.CondensedBold:
                        fontPath = "fonts/RobotoCondensed-Bold.ttf";
                        break;
                }
                // Loaded once per weight; later calls return the cached instance.
                typefaces[weight] = Typeface.CreateFromAsset(ctx.Assets, fontPath);
            }
            return typefaces[weight];
        }
    }
}
