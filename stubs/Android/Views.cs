// Stand-in for Android's views and widgets: ids, visibility, focus, text, clicks and touches,
// lists that make a row for every adapter position, and a web view that records what it loads.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.StandIn;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum MotionEventActions { Down = 0, Move = 2 }
    public enum Keycode { Back = 4 }
    [Flags] public enum SoftInput { StateVisible = 4, AdjustResize = 16, AdjustPan = 32 }
    [Flags] public enum WindowManagerFlags { DrawsSystemBarBackgrounds = int.MinValue }

    public class MotionEvent { public MotionEventActions Action { get; set; } }
    public class KeyEvent { }

    public class Window
    {
        public Window()
        {
            DecorView = new Widget.FrameLayout(null);
            Content = new Widget.FrameLayout(null) { Id = Android.Resource.Id.Content };
            DecorView.AddView(Content);
        }

        public Widget.FrameLayout DecorView { get; }
        internal Widget.FrameLayout Content { get; }
        public void AddFlags(WindowManagerFlags flags) { }
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public class View
    {
        class Token : OS.IBinder { }
        static View focusedOutsideActivity;

        public View(Context context) { Context = context; }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs is not XmlAttributes a) return;
            if (a.Get("id") != null) Id = Phone.Res.Id(a.Get("id"));
            Visibility = a.Get("visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
        }

        public Context Context { get; }
        /// <summary>
        /// Id starts at 0 in this stub, whereas an Android view without an id has NO_ID (-1), so
        /// FindViewById(0) here finds the first view that never got an id.
        /// </summary>
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewGroup Parent { get; internal set; }
        public OS.IBinder WindowToken { get; } = new Token();

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }

        public bool DispatchTouch(MotionEventActions action)
        {
            var e = new TouchEventArgs(false, new MotionEvent { Action = action });
            Touch?.Invoke(this, e);
            return e.Handled;
        }

        View Focused
        {
            get => Context is App.Activity a ? a.CurrentFocus : focusedOutsideActivity;
            set { if (Context is App.Activity a) a.CurrentFocus = value; else focusedOutsideActivity = value; }
        }

        /// <summary>
        /// True only for the focused view itself, whereas Android's HasFocus is also true for a
        /// view whose descendant holds focus.
        /// </summary>
        public bool HasFocus => Focused == this;

        /// <summary>
        /// Always moves focus and returns true in this stub, whereas Android refuses and returns
        /// false for a view that is not focusable or not visible.
        /// </summary>
        public bool RequestFocus()
        {
            if (HasFocus) return true;
            var old = Focused;
            Focused = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (!HasFocus) return;
            Focused = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => (T)Find(id);
        internal virtual View Find(int id) => Id == id ? this : null;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>The device measures the whole screen before each print, so no pass of its own runs here.</summary>
        public void RequestLayout() { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }

        /// <summary>
        /// Padding is dropped in this stub, whereas Android keeps it and uses it in measuring and
        /// drawing.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void SetWillNotDraw(bool willNotDraw) { }
        public void SetScrollContainer(bool isScrollContainer) { }

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static int Exactly(int size) => size | 1 << 30;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public List<View> Children { get; } = new();
        public View GetChildAt(int index) => Children[index];

        /// <summary>
        /// This stub does not check for an existing parent, whereas Android throws
        /// IllegalStateException when the child already has one; here Parent is simply moved, and
        /// the old parent's Children still holds the child.
        /// </summary>
        public void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public void RemoveView(View child) { Children.Remove(child); child.Parent = null; }
        public void RemoveAllViews() { foreach (var c in Children.ToList()) RemoveView(c); }

        internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        internal virtual LayoutParams MakeLayoutParams(XmlAttributes attrs) => new(attrs.Size("layout_width"), attrs.Size("layout_height"));

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            foreach (var child in Children) child.Measure(widthMeasureSpec, heightMeasureSpec);
        }

        public class LayoutParams
        {
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Graphics.Drawables.Drawable Foreground { get; set; }
    }

    public class LinearLayout : ViewGroup { public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

        internal override ViewGroup.LayoutParams MakeLayoutParams(XmlAttributes attrs) =>
            new LayoutParams(attrs.Size("layout_width"), attrs.Size("layout_height"), Math.Max(0, attrs.Size("layout_x")), Math.Max(0, attrs.Size("layout_y")));

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height, int x, int y) : base(width, height) { X = x; Y = y; }
            public int X { get; set; }
            public int Y { get; set; }
        }
    }

    public class TextView : View
    {
        string text = "";
        Java.Lang.ICharSequence formatted;

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            text = Phone.Res.Text((attrs as XmlAttributes)?.Get("text")) ?? "";
        }

        public string Text
        {
            get => formatted?.ToString() ?? text;
            set { text = value ?? ""; formatted = null; TextChanged?.Invoke(this, new Text.TextChangedEventArgs(text)); }
        }

        /// <summary>Keeps what Html.FromHtml gave; Text shows its text.</summary>
        public Java.Lang.ICharSequence TextFormatted
        {
            get => formatted;
            set { formatted = value; TextChanged?.Invoke(this, new Text.TextChangedEventArgs(Text)); }
        }

        public Typeface Typeface { get; set; }
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        public event EventHandler<Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetTextSize(ComplexUnitType unit, float size) { }
        /// <summary>
        /// Does nothing in this stub, so Text and the printed screen keep the case as set, whereas
        /// Android displays the text in capitals.
        /// </summary>
        public void SetAllCaps(bool allCaps) { }
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetImeActionLabel(string label, ImeAction actionId) { }
        public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e) => false;

        public bool OnEditorAction(ImeAction action)
        {
            var e = new EditorActionEventArgs(false, action, null);
            EditorAction?.Invoke(this, e);
            return e.Handled;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView { public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class Button : TextView { public Button(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>The drawable's name; setting an id with no drawable throws, as on Android.</summary>
        public string Image { get; private set; }
        public void SetImageResource(int resId) => Image = Phone.Res.Drawable(resId);
    }

    public class ImageButton : ImageView { public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class ProgressBar : View { public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int PopupTheme { get; set; }
        /// <summary>
        /// The drawable is looked up, so an id with none throws, but the icon is not kept, whereas
        /// Android's toolbar shows it as the navigation button.
        /// </summary>
        public void SetNavigationIcon(int resId) => Phone.Res.Drawable(resId);
    }

    public abstract class BaseAdapter
    {
        internal Action Changed;
        public abstract int Count { get; }
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly IList<T> items;
        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, new List<T>()) { }
        /// <summary>
        /// textViewResourceId is ignored in this stub, whereas Android's ArrayAdapter inflates that
        /// layout for each row.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { Context = context; items = objects; }
        public Context Context { get; }
        public override int Count => items.Count;
        public T GetItem(int position) => items[position];
        /// <summary>
        /// Returns convertView unchanged, which is null when there is no earlier row, whereas
        /// Android's ArrayAdapter makes a view from its resource and puts the item's ToString text
        /// in it.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => convertView;
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    /// <summary>Makes a row for every position of its adapter; a tapped row raises ItemClick.</summary>
    public class ListView : AdapterView
    {
        BaseAdapter adapter;
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        public BaseAdapter Adapter
        {
            get => adapter;
            // A null adapter throws here when Changed is set, whereas Android's Adapter setter
            // accepts null. A new adapter replaces the single Changed callback, whereas Android
            // adapters keep a list of registered observers.
            set { adapter = value; adapter.Changed = Rebuild; Rebuild(); }
        }

        void Rebuild()
        {
            var old = Children.ToList();
            RemoveAllViews();
            for (var i = 0; i < adapter.Count; i++) AddView(adapter.GetView(i, i < old.Count ? old[i] : null, this));
        }

        /// <summary>
        /// Passes the position as the id too, whereas Android's list uses the adapter's item id for
        /// that row.
        /// </summary>
        public void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, Children[position], position, position));
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }
}

namespace Android.Webkit
{
    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public string DefaultTextEncodingName { get; set; }
    }

    public class WebViewClient
    {
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    /// <summary>Renders nothing: records the URL or HTML it was given and tells its client the page finished.</summary>
    public class WebView : ViewGroup
    {
        WebViewClient client;
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebSettings Settings { get; } = new();
        public string Url { get; private set; }
        public string Data { get; private set; }

        public void SetWebViewClient(WebViewClient client) => this.client = client;

        public void LoadUrl(string url)
        {
            Url = url;
            Data = null;
            Finished(url);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = null;
            Data = data;
            Finished("about:blank");
        }

        /// <summary>
        /// Posts OnPageFinished at once, with nothing loaded or rendered, whereas Android first
        /// reports the page started and calls OnPageFinished only after loading.
        /// </summary>
        void Finished(string url) => Phone.Looper.Post(_ => client?.OnPageFinished(this, url), null);

        /// <summary>A link clicked in the page: the client may take it, else the web view loads it.</summary>
        public void ClickLink(string url)
        {
            if (client?.ShouldOverrideUrlLoading(this, url) != true) LoadUrl(url);
        }
    }
}
