// Stand-in for the Xamarin.Android support libraries: v4 (fragments, ContextCompat), v7 AppCompat,
// RecyclerView, Design (app bar, tabs, floating button, bottom sheet) and Custom Tabs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    /// <summary>
    /// Much of this matches the support library only in shape: several setters ignore their
    /// arguments, and the action bar, layout manager and app bar do nothing.
    /// </summary>
    public class Fragment : FragmentBase { }

    public class FragmentManager : FragmentManagerBase
    {
        internal FragmentManager(Android.App.Activity host) : base(host) { }
    }

    public class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity() { SupportFragmentManager = new FragmentManager(this); }
        public FragmentManager SupportFragmentManager { get; }
    }

    /// <summary>Shows its view as a dialog; Dismiss closes it and removes the fragment.</summary>
    public class DialogFragment : Fragment
    {
        DialogRecord dialog;

        public void Show(FragmentManager manager, string tag)
        {
            dialog = new DialogRecord { OnDismiss = Dismiss };
            manager.BeginTransaction().Add(0, this, tag).Commit();
        }

        internal override void ViewWithoutContainer(View view)
        {
            dialog.Content = view;
            Phone.Dialogs.Add(dialog);
        }

        public void Dismiss()
        {
            Phone.Dialogs.Remove(dialog);
            Manager?.BeginTransaction().Remove(this).Commit();
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => Phone.Res.GetColor(id);
    }
}

namespace Android.Support.V4.Text
{
    public static class TextUtilsCompat { }
}

namespace Android.Support.V7.App
{
    public class ActionBar
    {
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
    }

    public class AppCompatActivity : V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar is ignored and a new, inert ActionBar is made on each call.
        /// </summary>
        public void SetSupportActionBar(V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar();
    }

    public class AppCompatDialogFragment : V4.App.DialogFragment { }

    public class AlertDialog : Android.App.Dialog
    {
        public class Builder : DialogBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) { }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup { public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class AppCompatEditText : EditText { public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class ActionMenuView : LinearLayout
    {
        public ActionMenuView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Menu Menu { get; } = new();
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public void PerformItemClick(IMenuItem item) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }

    /// <summary>Makes a row for every adapter position, the header row too.</summary>
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetLayoutManager(LayoutManager layout) { }

        /// <summary>
        /// Builds a view for every position at once and ignores removeAndRecycleExistingViews; the
        /// real RecyclerView creates and recycles only the rows on screen.
        /// </summary>
        public void SwapAdapter(Adapter adapter, bool removeAndRecycleExistingViews)
        {
            RemoveAllViews();
            for (var position = 0; position < adapter.ItemCount; position++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
        }

        public abstract class LayoutManager { }

        public abstract class Adapter
        {
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
        }

        public abstract class ViewHolder
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : ViewGroup { public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class FloatingActionButton : ImageButton { public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetExpanded(bool expanded) { }
    }

    public class BottomSheetDialogFragment : V7.App.AppCompatDialogFragment { }

    public class TabLayout : ViewGroup
    {
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public List<Tab> Tabs { get; } = new();
        public int SelectedTabPosition { get; private set; } = -1;
        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public Tab NewTab() => new(this);
        public Tab GetTabAt(int index) => Tabs[index];

        public void AddTab(Tab tab)
        {
            tab.Position = Tabs.Count;
            Tabs.Add(tab);
            if (SelectedTabPosition < 0) tab.Select();
        }

        public class Tab
        {
            readonly TabLayout parent;
            internal Tab(TabLayout parent) { this.parent = parent; }
            public string Text { get; private set; }
            public int Position { get; internal set; }
            public Tab SetText(int resId) { Text = parent.Context.GetString(resId); return this; }

            public void Select()
            {
                // Reselecting the current tab raises nothing here, where the real TabLayout
                // reports a reselection.
                if (parent.SelectedTabPosition == Position) return;
                parent.SelectedTabPosition = Position;
                parent.TabSelected?.Invoke(parent, new TabSelectedEventArgs(this));
            }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }
    }
}

namespace Android.Support.CustomTabs
{
    /// <summary>Hands the URL to the browser's Custom Tab: the phone records the intent.</summary>
    public class CustomTabsIntent
    {
        public const string ExtraToolbarColor = "android.support.customtabs.extra.TOOLBAR_COLOR";
        readonly int color;
        CustomTabsIntent(int color) { this.color = color; }

        public void LaunchUrl(Context context, Net.Uri url) =>
            context.StartActivity(new Intent(Intent.ActionView, url).PutExtra(ExtraToolbarColor, color));

        public class Builder
        {
            int color;
            public Builder SetToolbarColor(int color) { this.color = color; return this; }
            /// <summary>
            /// Title display and URL bar hiding are ignored; only the toolbar color reaches the
            /// intent.
            /// </summary>
            public Builder SetShowTitle(bool showTitle) => this;
            public Builder EnableUrlBarHiding() => this;
            public CustomTabsIntent Build() => new(color);
        }
    }
}
