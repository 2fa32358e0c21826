// Stand-in for an Android phone running the app: starts it as Android would, takes a user's input
// as typed commands and prints the screen as text. Tests drive the same class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.Content;
using Android.StandIn;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Device
{
    public class Device
    {
        public const string Help = "commands: tap ID|TEXT, type ID TEXT, ime ID search|done, row N, menu ID, tab N|TEXT, back, up, "
            + "button positive|neutral|LABEL, offline, online, speech TEXT, link URL, start ACTIVITY [--es|--ei|--ez KEY VALUE]..., "
            + "wait [MS], screen, restart, quit";

        int toasts, intents, crashes, history;

        public Device(string dataDir) { DataDir = dataDir; }

        public string DataDir { get; }

        /// <summary>Starts the app: its Application, then the launcher activity.</summary>
        public string Start()
        {
            // A new process: the app's shared view model is set again by its Application.
            MyDrugs.App.MainViewModel = null;
            Phone.Start(typeof(MyDrugs.App).Assembly, DataDir);
            toasts = intents = crashes = history = 0;
            return Screen();
        }

        /// <summary>Kills the app and starts it again on the same data folder.</summary>
        public string Restart()
        {
            Phone.Stop();
            return Start();
        }

        /// <summary>Runs one command line and returns the screen after it.</summary>
        public string Do(string line)
        {
            var words = line.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "restart": return Restart();
                    case "wait": System.Threading.Thread.Sleep(rest == "" ? 500 : int.Parse(rest)); break;
                    case "screen": case "": break;
                    default: Phone.Looper.Invoke(() => Run(words[0], rest)); break;
                }
            }
            catch (Exception e)
            {
                return "error: " + (e.InnerException ?? e).Message + "\n" + Screen();
            }
            return Screen();
        }

        void Run(string command, string rest)
        {
            var arg = rest.Split(' ', 2);
            switch (command)
            {
                case "tap": Tap(Find(rest)); break;
                case "type": Type((TextView)Find(arg[0]), arg.Length > 1 ? arg[1] : ""); break;
                case "ime":
                    var field = (TextView)Find(arg[0]);
                    field.RequestFocus();
                    field.OnEditorAction(arg[1] == "done" ? Android.Views.InputMethods.ImeAction.Done : Android.Views.InputMethods.ImeAction.Search);
                    break;
                case "row": Row(int.Parse(rest)); break;
                case "menu": Menu(rest); break;
                case "tab":
                    var tabs = Visible().OfType<TabLayout>().First();
                    (int.TryParse(rest, out var n) ? tabs.GetTabAt(n) : tabs.Tabs.First(t => t.Text == rest)).Select();
                    break;
                case "back":
                    var dialog = Phone.Dialogs.LastOrDefault();
                    if (dialog == null) Phone.Top.OnBackPressed();
                    else if (dialog.OnDismiss != null) dialog.OnDismiss();
                    else Phone.Dialogs.Remove(dialog);
                    break;
                case "up": Phone.Top.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, null)); break;
                case "button":
                    var buttons = Phone.Dialogs.Last().Buttons;
                    buttons.First(b => b.Which == rest || b.Label == rest).Press();
                    break;
                case "offline": Phone.Online = false; break;
                case "online": Phone.Online = true; break;
                case "speech":
                    Phone.DeliverResult(Android.App.Result.Ok, new Intent().PutExtra(Android.Speech.RecognizerIntent.ExtraResults, new List<string> { rest }));
                    break;
                case "link": Visible().OfType<WebView>().First().ClickLink(rest); break;
                case "start": StartActivity(rest); break;
                default: throw new ArgumentException("unknown command. " + Help);
            }
        }

        /// <summary>Every visible view: the open dialog's first, then the activity's.</summary>
        public IEnumerable<View> Visible()
        {
            IEnumerable<View> Walk(View v) =>
                v == null || v.Visibility != ViewStates.Visible ? Enumerable.Empty<View>()
                : new[] { v }.Concat(v is ViewGroup g ? g.Children.SelectMany(Walk) : Enumerable.Empty<View>());
            return Phone.Dialogs.AsEnumerable().Reverse().SelectMany(d => Walk(d.Content)).Concat(Walk(Phone.Top?.Window.DecorView));
        }

        /// <summary>The visible view with this id name, or else with this text.</summary>
        public View Find(string idOrText) =>
            Visible().FirstOrDefault(v => v.Id != 0 && Phone.Res.Name(v.Id) == idOrText)
            ?? Visible().FirstOrDefault(v => (v as TextView)?.Text == idOrText)
            ?? throw new ArgumentException("no view " + idOrText + " on screen");

        static void Tap(View view)
        {
            if (view is EditText) view.RequestFocus();
            // A tap on a label goes to the nearest parent that listens for clicks.
            for (var v = view; v != null; v = v.Parent)
                if (v.PerformClick()) return;
        }

        static void Type(TextView field, string text)
        {
            field.RequestFocus();
            if (field.Text != "") field.Text = "";
            foreach (var c in text) field.Text += c;
        }

        void Row(int n)
        {
            var list = Visible().First(v => v is RecyclerView || v is ListView);
            list.DispatchTouch(MotionEventActions.Down);
            if (list is ListView listView) listView.PerformItemClick(n);
            else ((ViewGroup)list).Children[n].PerformClick();
        }

        void Menu(string id)
        {
            var itemId = Phone.Res.Id("@id/" + id);
            var menu = Visible().OfType<ActionMenuView>().FirstOrDefault(m => m.Menu.Items.Any(i => i.ItemId == itemId));
            if (menu != null) menu.PerformItemClick(menu.Menu.Items.First(i => i.ItemId == itemId));
            else Phone.Top.OnOptionsItemSelected(new MenuItem(itemId, null));
        }

        /// <summary>As "am start": an activity by name, with string, int and boolean extras.</summary>
        static void StartActivity(string rest)
        {
            var words = rest.Split(' ');
            // Finds the activity by its simple type name, whereas am takes a package/class
            // component name.
            var type = Phone.AppAssembly.GetTypes().First(t => t.Name == words[0] && typeof(Android.App.Activity).IsAssignableFrom(t));
            var intent = new Intent(Phone.App, type);
            // Words after the name are read in threes. A flag left without both key and value is
            // dropped without error, whereas am rejects it. Any flag other than --ei and --ez,
            // such as am's --el or --eu, is stored as a string here.
            for (var i = 1; i + 2 < words.Length; i += 3)
            {
                var value = words[i + 2];
                // An --ei value starting with @ is resolved as a resource id name, which am,
                // parsing a plain integer, does not accept.
                intent.PutExtra(words[i + 1], words[i] switch
                {
                    "--ei" => value.StartsWith("@") ? Phone.Res.Id(value) : int.Parse(value),
                    "--ez" => bool.Parse(value),
                    _ => (object)value.Replace("\\s", " ")
                });
            }
            Phone.StartActivity(intent, null, -1);
        }

        /// <summary>The screen as text, with what happened since the last look.</summary>
        public string Screen()
        {
            Phone.Looper.WaitIdle();
            var sb = new StringBuilder();
            Phone.Looper.Invoke(() =>
            {
                var top = Phone.Top;
                sb.AppendLine($"== {top?.GetType().Name} \"{top?.Title}\"" + (Phone.Online ? "" : " (offline)"));
                top?.Window.DecorView.Measure(View.MeasureSpec.Exactly(1080), View.MeasureSpec.Exactly(1920));
                Print(top?.Window.DecorView, sb, "");
                foreach (var d in Phone.Dialogs)
                {
                    sb.AppendLine($"-- dialog: {Quote(d.Title)} {Quote(d.Message)} " + string.Join(" ", d.Buttons.Select(b => $"[{b.Which}: {b.Label}]")));
                    Print(d.Content, sb, "   ");
                }
                foreach (var h in Phone.History.Skip(history)) sb.AppendLine("-- " + h);
                foreach (var t in Phone.Toasts.Skip(toasts)) sb.AppendLine("-- toast: " + t);
                foreach (var i in Phone.Intents.Skip(intents))
                    sb.AppendLine($"-- intent: {i.Action} type={i.Type} data={i.Data} " + string.Join(" ", i.Extras.Select(e => $"{e.Key}={Show(e.Value)}")));
                foreach (var c in Phone.Crashes.Skip(crashes)) sb.AppendLine("-- CRASH: " + c);
                (toasts, intents, crashes, history) = (Phone.Toasts.Count, Phone.Intents.Count, Phone.Crashes.Count, Phone.History.Count);
            });
            return sb.ToString();
        }

        static string Quote(string s) => s == null ? "" : "\"" + s + "\"";
        static string Show(object v) => v is IEnumerable<string> list && v is not string ? string.Join(",", list) : v?.ToString();

        static void Print(View v, StringBuilder sb, string indent)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            var line = Describe(v);
            if (line != null) sb.AppendLine(indent + line);
            if (v is RecyclerView || v is ListView)
            {
                var rows = ((ViewGroup)v).Children;
                for (var i = 0; i < rows.Count; i++)
                {
                    var row = new StringBuilder();
                    Print(rows[i], row, "");
                    sb.AppendLine($"{indent}  row {i}: " + row.ToString().Trim().Replace("\n", " | "));
                }
            }
            else if (v is ViewGroup g && v is not WebView)
                foreach (var child in g.Children) Print(child, sb, indent);
        }

        static string Describe(View v)
        {
            var id = v.Id != 0 ? Phone.Res.Name(v.Id) : null;
            var what = v switch
            {
                EditText e => $"[{e.Text}]",
                TextView t => t.Text.Length > 0 ? Quote(t.Text) : null,
                WebView w => w.Url ?? (w.Data == null ? null : Quote(Regex.Replace(Regex.Replace(w.Data, "<[^>]*>", " "), @"\s+", " ").Trim())),
                TabLayout tabs => string.Join(" ", tabs.Tabs.Select(t => t.Position == tabs.SelectedTabPosition ? $"[{t.Text}]" : t.Text)),
                ActionMenuView m => string.Join(" ", m.Menu.Items.Select(i => $"menu {Phone.Res.Name(i.ItemId)} {Quote(i.TitleFormatted)}")),
                ImageView i => i.Image ?? "",
                ProgressBar => "(loading)",
                RecyclerView or ListView => "",
                _ => null
            };
            if (what == null || what == "" && id == null) return null;
            return id == null ? what : what == "" ? id : $"{id}: {what}";
        }
    }
}
