// Stand-in for the Android host: the app's resources, read from its `Resource` class and the
// Resources/ folder next to its assembly (layout/, menu/, values/, drawable/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
    public static class HostResources
    {
        static readonly Dictionary<string, Dictionary<string, int>> ByName = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Dictionary<int, string>> ByValue = new Dictionary<string, Dictionary<int, string>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> Strings = new Dictionary<string, string>();
        static readonly Dictionary<string, string> Colors = new Dictionary<string, string>();
        static readonly Dictionary<string, string[]> Arrays = new Dictionary<string, string[]>();
        static readonly Dictionary<string, string> Dimens = new Dictionary<string, string>();
        static readonly Dictionary<int, XElement> Xml = new Dictionary<int, XElement>();
        static int _nextId = 0x7f7f0000;

        public static Assembly AppAssembly { get; private set; }
        public static string ResourcesDir { get; private set; }
        public static string PackageName { get; private set; } = "app";

        /// <summary>Reads the app's Resource class and its Resources folder.</summary>
        public static void Load(Assembly app)
        {
            AppAssembly = app;
            PackageName = app.GetName().Name.ToLowerInvariant();
            // The assembly's own folder (its CodeBase: a test runner may run a shadow copy elsewhere).
            string location = app.Location;
            try { if (app.CodeBase != null) location = new Uri(app.CodeBase).LocalPath; } catch (Exception) { }
            ResourcesDir = Path.Combine(Path.GetDirectoryName(location) ?? ".", "Resources");
            Type res = null;
            try { res = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null); }
            catch (ReflectionTypeLoadException e) { res = e.Types.FirstOrDefault(t => t != null && t.Name == "Resource" && t.GetNestedType("Layout") != null); }
            if (res != null)
            {
                foreach (var nested in res.GetNestedTypes())
                {
                    var byName = Table(nested.Name);
                    var byValue = ByValue[nested.Name];
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (f.FieldType != typeof(int)) continue;
                        var v = (int)f.GetValue(null);
                        byName[f.Name] = v;
                        if (!byValue.ContainsKey(v)) byValue[v] = f.Name;
                    }
                }
            }
            var values = Path.Combine(ResourcesDir, "values");
            if (Directory.Exists(values))
                foreach (var file in Directory.GetFiles(values, "*.xml"))
                    LoadValues(XDocument.Load(file).Root);
        }

        static Dictionary<string, int> Table(string kind)
        {
            if (!ByName.TryGetValue(kind, out var t))
            {
                ByName[kind] = t = new Dictionary<string, int>();
                ByValue[kind] = new Dictionary<int, string>();
            }
            return t;
        }

        static void LoadValues(XElement root)
        {
            foreach (var e in root.Elements())
            {
                var name = (string)e.Attribute("name");
                if (name == null) continue;
                switch (e.Name.LocalName)
                {
                    case "string": Strings[name] = Unescape(e.Value); break;
                    case "color": Colors[name] = e.Value.Trim(); break;
                    case "dimen": Dimens[name] = e.Value.Trim(); break;
                    case "string-array":
                    case "integer-array":
                    case "array":
                        Arrays[name] = e.Elements("item").Select(i => Value(Unescape(i.Value))).ToArray(); break;
                }
            }
        }

        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");

        /// <summary>The name of a resource value of a kind ("Id", "Layout", ...), or null.</summary>
        public static string Name(string kind, int value)
        {
            if (kind == "Id" && BuiltInIds.TryGetValue(value, out var b)) return "android:" + b;
            return ByValue.TryGetValue(kind, out var t) && t.TryGetValue(value, out var n) ? n : null;
        }

        /// <summary>The value of a named resource of a kind, or 0.</summary>
        public static int Value(string kind, string name) => ByName.TryGetValue(kind, out var t) && t.TryGetValue(name, out var v) ? v : 0;

        /// <summary>The id value for a layout's "@+id/name"; an id the Resource class lacks gets a fresh value.</summary>
        public static int IdFor(string name)
        {
            var t = Table("Id");
            if (t.TryGetValue(name, out var v)) return v;
            lock (ByName)
            {
                v = _nextId++;
                t[name] = v;
                ByValue["Id"][v] = name;
            }
            return v;
        }

        static readonly Dictionary<int, string> BuiltInIds = new Dictionary<int, string>
        {
            { Android.Resource.Id.Text1, "text1" }, { Android.Resource.Id.Text2, "text2" }, { Android.Resource.Id.List, "list" },
            { Android.Resource.Id.Home, "home" }, { Android.Resource.Id.Content, "content" }, { Android.Resource.Id.TabHost, "tabhost" },
            { Android.Resource.Id.TabContent, "tabcontent" }, { Android.Resource.Id.Tabs, "tabs" }, { Android.Resource.Id.Empty, "empty" },
            { Android.Resource.Id.Message, "message" }, { Android.Resource.Id.Title, "title" }, { Android.Resource.Id.Icon, "icon" },
            { Android.Resource.Id.Checkbox, "checkbox" }, { Android.Resource.Id.Summary, "summary" },
        };

        internal static int BuiltInId(string name) => BuiltInIds.FirstOrDefault(kv => kv.Value == name).Key;

        /// <summary>Resolves "@string/x", "@color/x", "@array/x" references; other text is returned as is.</summary>
        public static string Value(string text)
        {
            if (text == null || !text.StartsWith("@")) return text;
            var (kind, name) = Ref(text);
            switch (kind)
            {
                case "string": return Strings.TryGetValue(name, out var s) ? s : text;
                case "color": return Colors.TryGetValue(name, out var c) ? Value(c) : text;
                case "dimen": return Dimens.TryGetValue(name, out var d) ? d : text;
                default: return text;
            }
        }

        internal static (string kind, string name) Ref(string text)
        {
            var t = text.TrimStart('@', '+');
            if (t.StartsWith("android:")) t = t.Substring(8);
            var slash = t.IndexOf('/');
            return slash < 0 ? ("", t) : (t.Substring(0, slash), t.Substring(slash + 1));
        }

        static string Kind(string kind) => kind.Length == 0 ? kind : char.ToUpperInvariant(kind[0]) + kind.Substring(1);

        /// <summary>The value of a reference like "@drawable/x" in the Resource class (0 when absent).</summary>
        public static int RefValue(string text)
        {
            var (kind, name) = Ref(text);
            if (text.StartsWith("@android:") || text.StartsWith("@+android:")) return kind == "id" ? BuiltInId(name) : 0;
            if (kind == "id") return IdFor(name);
            return Value(Kind(kind), name);
        }

        public static string GetString(int id)
        {
            var name = Name("String", id);
            if (name == null) throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return Strings.TryGetValue(name, out var s) ? s : name;
        }

        public static string[] GetStringArray(int id)
        {
            var name = Name("Array", id);
            if (name == null || !Arrays.TryGetValue(name, out var a)) throw new Android.Content.Res.Resources.NotFoundException("Array resource ID #0x" + id.ToString("x"));
            return a;
        }

        internal static string[] ArrayByName(string name) => Arrays.TryGetValue(name, out var a) ? a : new string[0];

        public static int GetColor(int id)
        {
            var name = Name("Color", id);
            // An id with no colour name gives 0 in this stub, unlike Android's Resources.GetColor,
            // which throws Resources.NotFoundException for an id it does not know.
            if (name == null) return 0;
            return Colors.TryGetValue(name, out var c) ? ParseColor(Value(c)) : 0;
        }

        internal static int ParseColor(string s)
        {
            if (string.IsNullOrEmpty(s) || s[0] != '#') return 0;
            var h = s.Substring(1);
            if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(ch => new string(ch, 2)));
            if (h.Length == 6) h = "ff" + h;
            return unchecked((int)Convert.ToUInt32(h, 16));
        }

        /// <summary>The root element of the XML file for a layout or menu resource value.</summary>
        internal static XElement LoadXml(string kind, int id)
        {
            lock (Xml)
            {
                var key = (kind == "Layout" ? 0 : 1) ^ id;
                if (Xml.TryGetValue(key, out var x)) return x;
                var name = Name(kind, id);
                if (name == null) throw new Android.Content.Res.Resources.NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
                var dir = Path.Combine(ResourcesDir, kind.ToLowerInvariant());
                var path = Path.Combine(dir, name + ".xml");
                if (!File.Exists(path) && Directory.Exists(dir))
                    path = Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) ?? path;
                if (!File.Exists(path)) throw new Android.Content.Res.Resources.NotFoundException("File res/" + kind.ToLowerInvariant() + "/" + name + ".xml from resource ID #0x" + id.ToString("x"));
                return Xml[key] = XDocument.Load(path).Root;
            }
        }
    }
}
