// Stand-in for Mono.Android's application model: contexts, intents, activities, fragments,
// dialogs and toasts, run by the stand-in phone (Phone.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public abstract class Context
    {
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";
        public const string LayoutInflaterService = "layout_inflater";
        static readonly Res.Resources resources = new();

        public Res.Resources Resources => resources;
        public Res.AssetManager Assets { get; } = new();
        public PackageManager PackageManager { get; } = new();
        public string PackageName => (string)Phone.Res.Manifest.Attribute("package");
        public Context ApplicationContext => Phone.App;
        public string GetString(int resId) => Resources.GetString(resId);

        public object GetSystemService(string name) => name switch
        {
            InputMethodService => new Views.InputMethods.InputMethodManager(),
            ConnectivityService => new Net.ConnectivityManager(),
            LayoutInflaterService => LayoutInflater.From(this),
            _ => null
        };

        public virtual void StartActivity(Intent intent) => Phone.StartActivity(intent, null, -1);
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; }
        public Net.Uri Data { get; }
        public Type Component { get; }
        public string Type { get; private set; }
        public Dictionary<string, object> Extras { get; } = new();

        public Intent PutExtra(string name, object value) { Extras[name] = value; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public string GetStringExtra(string name) => Extras.GetValueOrDefault(name) as string;
        /// <summary>
        /// Any stored value goes through Convert.ToInt32, so a string extra "5" gives 5, unlike
        /// Android, which gives the default when the extra is not an int.
        /// </summary>
        public int GetIntExtra(string name, int defaultValue) => Extras.TryGetValue(name, out var v) ? Convert.ToInt32(v) : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.TryGetValue(name, out var v) ? Convert.ToBoolean(v) : defaultValue;
        public IList<string> GetStringArrayListExtra(string name) => Extras.GetValueOrDefault(name) as IList<string>;
    }

    public class DialogClickEventArgs : EventArgs { }

    public class ContentValues
    {
        public Dictionary<string, object> Values { get; } = new();
        public void Put(string key, object value) => Values[key] = value;
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, string> values = new();
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v != null ? v : defaultValue;
    }

    public interface IBinder { }

    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, P = 28 }

    public static class Build
    {
        /// <summary>
        /// Always reports API 28 in this stub, unlike a device, which reports its own level.
        /// </summary>
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.P; }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }
    [AttributeUsage(AttributeTargets.All)] public class GeneratedEnumAttribute : Attribute { }
    public static class ResourceIdManager { public static void UpdateIdValues() { } }
}

namespace Java.Lang
{
    public interface ICharSequence { }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)] public class ExportAttribute : Attribute { }
}

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute
    {
        public string Theme { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Application : Context
    {
        public Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }
        public virtual void OnCreate() { }
    }

    public class ActionBar
    {
        /// <summary>
        /// These calls do nothing in this stub; Android changes the action bar's home button and
        /// icon.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetIcon(int resId) { }
    }

    public class Activity : Context
    {
        public Activity()
        {
            var label = GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
            Title = Phone.Res.Text(label) ?? "";
            FragmentManager = new FragmentManager(this);
        }

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public Window Window { get; } = new Window();
        public ActionBar ActionBar { get; } = new ActionBar();
        public FragmentManager FragmentManager { get; }
        public MenuInflater MenuInflater { get; } = new MenuInflater();
        public View CurrentFocus { get; internal set; }
        /// <summary>0 destroyed, 1 created, 2 started, 3 resumed.</summary>
        public int State { get; private set; }
        internal List<FragmentManagerBase> Managers { get; } = new();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        internal void PerformCreate() { State = 1; OnCreate(null); }
        internal void PerformStart() { if (State >= 2) return; OnStart(); State = 2; Dispatch(2); }
        internal void PerformResume() { if (State >= 3) return; OnResume(); State = 3; Dispatch(3); }
        internal void PerformPause() { if (State < 3) return; Dispatch(2); OnPause(); State = 2; }
        internal void PerformStop() { if (State < 2) return; Dispatch(1); OnStop(); State = 1; }
        internal void PerformDestroy() { if (State < 1) return; Dispatch(0); OnDestroy(); State = 0; }
        void Dispatch(int state) { foreach (var m in Managers) m.MoveAll(state); }

        public void SetContentView(int layoutResID)
        {
            Window.Content.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, Window.Content, true);
        }

        public void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view);
        }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public void SetTitle(int titleId) => Title = GetString(titleId);
        /// <summary>
        /// Ignores the toolbar in this stub, unlike Android, which makes it the activity's action
        /// bar.
        /// </summary>
        public void SetActionBar(Toolbar toolbar) { }
        public void RunOnUiThread(Action action) => Phone.Looper.Post(_ => action(), null);
        public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(intent, this, requestCode);

        public void Finish() => Phone.Looper.Post(_ => Phone.Finish(this), null);
    }

    public class Fragment : FragmentBase { }

    public class FragmentManager : FragmentManagerBase
    {
        internal FragmentManager(Activity host) : base(host) { }
    }

    public class FragmentTransaction
    {
        readonly FragmentManagerBase manager;
        readonly List<Action> ops = new();
        internal FragmentTransaction(FragmentManagerBase manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, FragmentBase fragment)
        {
            ops.Add(() => manager.Replace(containerViewId, fragment, null));
            return this;
        }

        public FragmentTransaction Add(int containerViewId, FragmentBase fragment, string tag)
        {
            ops.Add(() => manager.Add(containerViewId, fragment, tag));
            return this;
        }

        public FragmentTransaction Remove(FragmentBase fragment)
        {
            ops.Add(() => manager.Remove(fragment));
            return this;
        }

        /// <summary>
        /// Runs the operations at once and returns 0, unlike Android, which schedules the
        /// transaction on the main thread and returns a negative number when it is not added to the
        /// back stack.
        /// </summary>
        public int Commit()
        {
            ops.ForEach(op => op());
            return 0;
        }
    }

    public class Dialog
    {
        internal DialogRecord Record { get; } = new();
        public void Show() { if (!Phone.Dialogs.Contains(Record)) Phone.Dialogs.Add(Record); }
        public void Dismiss() => Phone.Dialogs.Remove(Record);
    }

    public class AlertDialog : Dialog
    {
        public class Builder : DialogBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) { }
        }
    }
}

namespace Android.StandIn
{
    /// <summary>Both AlertDialog builders: title, message and buttons, recorded for the phone.</summary>
    public class DialogBuilder<TBuilder, TDialog> where TBuilder : DialogBuilder<TBuilder, TDialog> where TDialog : App.Dialog, new()
    {
        readonly TDialog dialog = new();
        DialogRecord R => dialog.Record;
        TBuilder Self => (TBuilder)this;

        public TBuilder SetTitle(int titleId) { R.Title = Phone.Res.GetString(titleId); return Self; }
        public TBuilder SetMessage(int messageId) { R.Message = Phone.Res.GetString(messageId); return Self; }
        public TBuilder SetMessage(string message) { R.Message = message; return Self; }
        public TBuilder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button("positive", textId, handler);
        public TBuilder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button("neutral", textId, handler);

        TBuilder Button(string which, int textId, EventHandler<DialogClickEventArgs> handler)
        {
            R.Buttons.Add((which, Phone.Res.GetString(textId), () => { dialog.Dismiss(); handler?.Invoke(dialog, new DialogClickEventArgs()); }));
            return Self;
        }

        public TDialog Create() => dialog;
        public TDialog Show() { dialog.Show(); return dialog; }
    }

    /// <summary>What Android.App.Fragment and the support library's Fragment share.</summary>
    public class FragmentBase
    {
        public App.Activity Activity { get; internal set; }
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public Content.Res.Resources Resources => Activity.Resources;
        internal int State;
        internal int ContainerId;
        internal bool HasMenu, MenuCreated;
        internal FragmentManagerBase Manager;

        public string GetString(int resId) => Resources.GetString(resId);
        public void SetHasOptionsMenu(bool hasMenu) => HasMenu = hasMenu;
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(intent, this, requestCode);

        public virtual void OnAttach(Context context) { if (context is App.Activity a) OnAttach(a); }
        public virtual void OnAttach(App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnActivityResult(int requestCode, App.Result resultCode, Intent data) { }
        /// <summary>Where a fragment with no container shows its view (a dialog fragment).</summary>
        internal virtual void ViewWithoutContainer(View view) { }
    }

    /// <summary>Moves fragments through the lifecycle along with their activity.</summary>
    public class FragmentManagerBase
    {
        readonly App.Activity host;
        public List<FragmentBase> Fragments { get; } = new();

        protected FragmentManagerBase(App.Activity host) { this.host = host; host.Managers.Add(this); }

        public App.FragmentTransaction BeginTransaction() => new(this);

        internal void Add(int containerId, FragmentBase f, string tag)
        {
            f.ContainerId = containerId;
            f.Manager = this;
            Fragments.Add(f);
            Move(f, Math.Max(host.State, 1));
        }

        internal void Replace(int containerId, FragmentBase f, string tag)
        {
            foreach (var old in Fragments.Where(x => x.ContainerId == containerId).ToList()) Remove(old);
            Add(containerId, f, tag);
        }

        internal void Remove(FragmentBase f)
        {
            if (!Fragments.Remove(f)) return;
            Move(f, 0);
        }

        internal void MoveAll(int state) { foreach (var f in Fragments.ToList()) Move(f, state); }

        void Move(FragmentBase f, int target)
        {
            while (f.State < target)
            {
                switch (++f.State)
                {
                    case 1:
                        f.Activity = host;
                        f.OnAttach(host);
                        f.OnCreate(null);
                        var container = f.ContainerId == 0 ? null : host.FindViewById<ViewGroup>(f.ContainerId);
                        f.View = f.OnCreateView(LayoutInflater.From(host), container, null);
                        if (f.View == null) break;
                        if (container != null) container.AddView(f.View); else f.ViewWithoutContainer(f.View);
                        f.OnViewCreated(f.View, null);
                        break;
                    case 2: f.OnStart(); break;
                    case 3:
                        f.OnResume();
                        if (f.HasMenu && !f.MenuCreated) { f.MenuCreated = true; f.OnCreateOptionsMenu(new Menu(), host.MenuInflater); }
                        break;
                }
            }
            while (f.State > target)
            {
                switch (f.State--)
                {
                    case 3: f.OnPause(); break;
                    case 2: f.OnStop(); break;
                    case 1:
                        (f.View?.Parent)?.RemoveView(f.View);
                        f.OnDestroy();
                        f.OnDetach();
                        f.Activity = null;
                        break;
                }
            }
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class Toast
    {
        string text;
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new() { text = context.GetString(resId) };
        public static Toast MakeText(Context context, string text, ToastLength duration) => new() { text = text };
        public void Show() => Phone.Toasts.Add(text);
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags { None = 0 }
    public class PackageInfo { public string VersionName; }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Ignores the package name and always gives the manifest's versionName, unlike
            // Android, which throws NameNotFoundException for a package that is not installed.
            return new PackageInfo { VersionName = (string)Phone.Res.Manifest.Attribute(ResourceTable.AndroidNs + "versionName") };
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;
        Uri(string uri) { this.uri = uri; }
        public static Uri Parse(string uriString) => new(uriString);
        public override string ToString() => uri;
    }

    /// <summary>
    /// Always true in this stub; being offline shows only as a null ActiveNetworkInfo.
    /// </summary>
    public class NetworkInfo { public bool IsAvailable => true; }

    /// <summary>Answers from the phone's online switch.</summary>
    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo => Phone.Online ? new NetworkInfo() : null;
    }
}

namespace Android.Speech
{
    public static class RecognizerIntent
    {
        public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH";
        public const string ExtraLanguageModel = "android.speech.extra.LANGUAGE_MODEL";
        public const string LanguageModelFreeForm = "free_form";
        public const string ExtraResults = "android.speech.extra.RESULTS";
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Search = 3, Done = 6 }
    public enum HideSoftInputFlags { None = 0 }
    public enum ShowFlags { Implicit = 1 }

    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text) { Text = text; }
        public string Text { get; }
    }

    public static class Html
    {
        /// <summary>Keeps the HTML; its text is the HTML without tags.</summary>
        public static ISpanned FromHtml(string source) => new Spanned(source);

        public class Spanned : ISpanned
        {
            public Spanned(string html) { Html = html; }
            public string Html { get; }
            /// <summary>
            /// Strips tags with a regular expression and decodes entities, so br and p tags leave
            /// no line breaks, unlike Android's fromHtml, which turns them into newlines.
            /// </summary>
            public override string ToString() => System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(Html, "<[^>]*>", ""));
        }
    }
}
