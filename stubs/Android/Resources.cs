// Stand-in for Android's resource system: ids found by name through reflection over the app's
// Resource class, values, layouts and menus read from Resources/, files from Assets/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android
{
    /// <summary>The framework's own resources.</summary>
    public static class Resource
    {
        /// <summary>
        /// Only these few framework resources exist in this stub, against the many the platform
        /// defines.
        /// </summary>
        public static class Id { public const int Content = 16908290; public const int List = 16908298; public const int Home = 16908332; }
        public static class String { public const int Ok = 17039370; }
        public static class Style { public const int ThemeOverlayMaterialLight = 16974411; }
    }
}

namespace Android.StandIn
{
    public class ResourceTable
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Dictionary<int, (string Kind, string Name)> byId = new();
        readonly Dictionary<(string, string), int> byName = new();
        readonly Dictionary<string, string> strings = new(), colors = new();
        readonly string dir;

        public ResourceTable(Type resource, string baseDir)
        {
            dir = baseDir;
            Add("id", "content", Android.Resource.Id.Content);
            Add("id", "list", Android.Resource.Id.List);
            Add("id", "home", Android.Resource.Id.Home);
            Add("string", "ok", Android.Resource.String.Ok);
            strings["android:ok"] = "OK";
            foreach (var kind in resource.GetNestedTypes())
                foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                    Add(kind.Name.ToLowerInvariant(), f.Name, (int)f.GetRawConstantValue());
            foreach (var file in Directory.GetFiles(Path.Combine(dir, "Resources", "values"), "*.xml"))
                foreach (var e in XDocument.Load(file).Root.Elements())
                    (e.Name.LocalName == "color" ? colors : strings)[(string)e.Attribute("name")] = Unescape(e.Value);
        }

        void Add(string kind, string name, int id) { byId.TryAdd(id, (kind, name)); byName[(kind, name)] = id; }

        static string Unescape(string s) => s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

        public string Name(int id) => byId.TryGetValue(id, out var r) ? r.Name : null;

        /// <summary>The id of "@string/x", "@+id/x" or "@android:id/x".</summary>
        public int Id(string reference)
        {
            var parts = reference.TrimStart('@', '+').Split('/');
            var kind = parts[0].Replace("android:", "");
            if (!byName.TryGetValue((kind, parts[1]), out var id))
                throw new Content.Res.Resources.NotFoundException("Resource not found: " + reference);
            return id;
        }

        (string Kind, string Name) Find(int id, string kind)
        {
            if (!byId.TryGetValue(id, out var r) || r.Kind != kind)
                throw new Content.Res.Resources.NotFoundException($"{kind} resource ID #0x{id:x}");
            return r;
        }

        public string GetString(int id)
        {
            var name = Find(id, "string").Name;
            if (id == Android.Resource.String.Ok) name = "android:ok";
            return strings.TryGetValue(name, out var s) ? s : throw new Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        /// <summary>A literal, or the value a "@string/x" reference points at.</summary>
        public string Text(string value) => value != null && value.StartsWith("@string/") ? GetString(Id(value)) : value;

        public int GetColor(int id)
        {
            var name = Find(id, "color").Name;
            return colors.TryGetValue(name, out var c) ? ParseColor(c) : throw new Content.Res.Resources.NotFoundException("Color resource ID #0x" + id.ToString("x"));
        }

        public static int ParseColor(string hex)
        {
            var v = uint.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            // Up to six hex digits get opaque alpha ("#FF0000" gives 0xFFFF0000, "#80FF0000" stays
            // as is). Android's Color.parseColor also takes color names and rejects lengths other
            // than 6 or 8 digits, which pass here.
            return (int)(hex.Length <= 7 ? v | 0xFF000000 : v);
        }

        public XElement Xml(int id, string kind)
        {
            var path = Path.Combine(dir, "Resources", kind, Find(id, kind).Name + ".xml");
            return File.Exists(path) ? XDocument.Load(path).Root : throw new Content.Res.Resources.NotFoundException("File " + path);
        }

        public string Drawable(int id)
        {
            var path = Path.Combine(dir, "Resources", "drawable", Find(id, "drawable").Name + ".png");
            return File.Exists(path) ? Path.GetFileNameWithoutExtension(path) : throw new Content.Res.Resources.NotFoundException("File " + path);
        }

        public XElement Manifest => XDocument.Load(Path.Combine(dir, "Properties", "AndroidManifest.xml")).Root;
    }

    /// <summary>A layout element's attributes.</summary>
    public class XmlAttributes : IAttributeSet
    {
        readonly XElement element;
        public XmlAttributes(XElement element) { this.element = element; }
        public string Get(string name) => (string)element.Attribute(ResourceTable.AndroidNs + name);

        public int Size(string name)
        {
            var v = Get(name);
            if (v == null || v == "wrap_content") return -2;
            if (v == "match_parent" || v == "fill_parent") return -1;
            // Units are dropped ("16dp" gives 16) with no density scaling, and a missing size
            // reads as wrap_content. Android scales to pixels and throws on a missing layout_width
            // or layout_height.
            return int.Parse(new string(v.TakeWhile(char.IsDigit).ToArray()));
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }
    public enum ComplexUnitType { Px, Dip, Sp }
    /// <summary>
    /// Density is fixed at 1, where Android reports the screen's density.
    /// </summary>
    public class DisplayMetrics { public float Density { get; set; } = 1f; }

    public static class Log
    {
        /// <summary>
        /// Returns 0, where Android returns the number of bytes written.
        /// </summary>
        public static int Error(string tag, string msg) { Console.Error.WriteLine($"E/{tag}: {msg}"); return 0; }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public class NotFoundException : Exception { public NotFoundException(string message) : base(message) { } }
        public string GetString(int id) => StandIn.Phone.Res.GetString(id);
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }

    public class AssetManager
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(StandIn.Phone.BaseDir, "Assets", fileName));
    }
}

namespace Android.Graphics
{
    public class Typeface
    {
        public string Asset { get; private set; }

        public static Typeface CreateFromAsset(Content.Res.AssetManager assets, string path)
        {
            // The asset is only opened and closed to check that it exists; no font is loaded,
            // unlike Android.
            using (assets.Open(path)) { }
            return new Typeface { Asset = path };
        }
    }

    public struct Color
    {
        public int Argb;
        public static Color ParseColor(string colorString) => new Color { Argb = StandIn.ResourceTable.ParseColor(colorString) };
        public static implicit operator int(Color c) => c.Argb;
    }
}

namespace Android.Views
{
    public class LayoutInflater
    {
        public Context Context { get; }
        LayoutInflater(Context context) { Context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = StandIn.Phone.Res.Xml(resource, "layout");
            if (xml.Name.LocalName == "merge")
            {
                // A merge layout ignores attachToRoot and fails with NullReferenceException on a
                // null root, where Android throws InflateException in both cases.
                foreach (var child in xml.Elements()) root.AddView(Build(child, root));
                return root;
            }
            var view = Build(xml, root);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        View Build(XElement e, ViewGroup parent)
        {
            var attrs = new StandIn.XmlAttributes(e);
            var view = (View)Activator.CreateInstance(TypeOf(e.Name.LocalName), Context, attrs);
            view.LayoutParameters = (parent?.MakeLayoutParams(attrs)) ?? new ViewGroup.LayoutParams(attrs.Size("layout_width"), attrs.Size("layout_height"));
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(child, group));
            return view;
        }

        /// <summary>A framework tag names its class; a support or app tag is a full name.</summary>
        static Type TypeOf(string tag)
        {
            var own = typeof(View).Assembly;
            if (!tag.Contains('.'))
                return new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => own.GetType(ns + tag)).FirstOrDefault(t => t != null)
                    ?? throw new InvalidOperationException("Unknown view " + tag);
            var dotNet = string.Join(".", tag.Split('.').Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)));
            return own.GetType(dotNet) ?? StandIn.Phone.AppAssembly.GetType(tag) ?? throw new InvalidOperationException("Unknown view " + tag);
        }
    }

    public class MenuInflater
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            // Only each top-level item's id and title are read; Android's MenuInflater also
            // handles icons, groups and submenus.
            foreach (var item in StandIn.Phone.Res.Xml(menuRes, "menu").Elements())
            {
                var attrs = new StandIn.XmlAttributes(item);
                ((Menu)menu).Items.Add(new MenuItem(StandIn.Phone.Res.Id(attrs.Get("id")), StandIn.Phone.Res.Text(attrs.Get("title"))));
            }
        }
    }

    public interface IMenu { void Clear(); }
    public interface IMenuItem { int ItemId { get; } string TitleFormatted { get; } }

    public class Menu : IMenu
    {
        public List<IMenuItem> Items { get; } = new();
        public void Clear() => Items.Clear();
    }

    public class MenuItem : IMenuItem
    {
        public MenuItem(int id, string title) { ItemId = id; TitleFormatted = title; }
        public int ItemId { get; }
        public string TitleFormatted { get; }
    }
}
