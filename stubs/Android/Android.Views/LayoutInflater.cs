// Stand-in for the Android host: Android.Views.LayoutInflater builds view trees from the app's layout XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Util;

namespace Android.Views
{
    /// <summary>The attributes of one layout element, by local name (the namespace prefix dropped).</summary>
    public class LayoutAttributes : Java.Lang.Object, IAttributeSet
    {
        readonly List<XAttribute> _attrs;
        internal readonly XElement Element;
        internal LayoutAttributes(XElement element) { Element = element; _attrs = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }

        /// <summary>The raw value of an attribute ("@string/x" unresolved), or null.</summary>
        public string Get(string name) => _attrs.FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        /// <summary>The value with @string/@color/@dimen references resolved.</summary>
        public string Text(string name) => HostResources.Value(Get(name));

        public int AttributeCount => _attrs.Count;
        public string GetAttributeName(int index) => _attrs[index].Name.LocalName;
        public string GetAttributeValue(int index) => _attrs[index].Value;
        public string GetAttributeValue(string namespaceUri, string name) =>
            _attrs.FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri))?.Value;
        public int GetAttributeIntValue(string namespaceUri, string name, int defaultValue) =>
            int.TryParse(GetAttributeValue(namespaceUri, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public bool GetAttributeBooleanValue(string namespaceUri, string name, bool defaultValue) =>
            bool.TryParse(GetAttributeValue(namespaceUri, name), out var v) ? v : defaultValue;
        public int GetAttributeResourceValue(string namespaceUri, string name, int defaultValue)
        {
            var v = GetAttributeValue(namespaceUri, name);
            return v != null && v.StartsWith("@") ? HostResources.RefValue(v) : defaultValue;
        }

        internal static int Size(string s)
        {
            if (s == null) return ViewGroup.LayoutParams.WrapContent;
            if (s == "match_parent" || s == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            if (s == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            var digits = new string(s.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            // Any unit is read as its leading number times 2, so "16dp" gives 32 and "10px" gives
            // 20, and text with no leading number gives wrap_content; Android scales each unit by
            // its own factor, leaves px unchanged and throws on a malformed dimension.
            return double.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)(d * 2) : ViewGroup.LayoutParams.WrapContent;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context _context;
        internal LayoutInflater(Context context) { _context = context; }

        public Context Context => _context;
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = BuiltInLayouts.Create(_context, resource);
            if (xml != null)
            {
                if (root != null && attachToRoot) { root.AddView(xml); return root; }
                return xml;
            }
            var plain = BuiltInLayouts.ByName(_context, HostResources.Name("Layout", resource));
            if (plain != null)
            {
                if (root != null && attachToRoot) { root.AddView(plain); return root; }
                return plain;
            }
            var element = HostResources.LoadXml("Layout", resource);
            var name = HostResources.Name("Layout", resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(element, root);
                return root;
            }
            var view = Build(element, root);
            view.LayoutName = name;
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        View Build(XElement e, ViewGroup parent)
        {
            var tag = e.Name.LocalName;
            if (tag == "include")
            {
                var layout = e.Attributes().FirstOrDefault(a => a.Name.LocalName == "layout")?.Value;
                var included = Inflate(HostResources.RefValue(layout), null, false);
                var a = new LayoutAttributes(e);
                var id = a.Get("id");
                if (id != null) included.Id = HostResources.RefValue(id);
                if (parent != null && a.Get("layout_width") != null) included.LayoutParameters = parent.HostLayoutParams(a);
                var vis = a.Get("visibility");
                if (vis == "gone") included.Visibility = ViewStates.Gone; else if (vis == "invisible") included.Visibility = ViewStates.Invisible;
                return included;
            }
            var attrs = new LayoutAttributes(e);
            if (tag == "fragment") return FragmentHosting.InflateFragment(_context, attrs, parent);
            if (tag == "view") tag = attrs.Get("class") ?? "View";
            var view = Create(tag, attrs);
            view.ApplyLayoutAttributes(attrs);
            // As Android: a view gets layout params of its parent's kind from its layout_* attributes.
            if (parent != null) view.LayoutParameters = parent.HostLayoutParams(attrs);
            if (view is ViewGroup g) AddChildren(e, g);
            else if (e.Elements().Any(x => x.Name.LocalName != "requestFocus" && x.Name.LocalName != "tag"))
                throw new InflateException("Binary XML file: " + tag + " is not a ViewGroup but has children");
            view.OnHostInflated();
            return view;
        }

        void AddChildren(XElement e, ViewGroup g)
        {
            foreach (var c in e.Elements())
            {
                var n = c.Name.LocalName;
                // These elements are skipped, so no focus is requested and no tag is set, while
                // Android acts on both.
                if (n == "requestFocus" || n == "tag") continue;
                // A nested merge is flattened into the current group, where Android throws because
                // merge may only be the root element.
                if (n == "merge") { AddChildren(c, g); continue; }
                var child = Build(c, g);
                if (child != null && child.Parent == null) g.AddView(child);
            }
        }

        View Create(string tag, LayoutAttributes attrs)
        {
            var type = ViewType(tag);
            if (type == null) throw new InflateException("Binary XML file: Error inflating class " + tag);
            // If there is no (Context, IAttributeSet) constructor, a (Context) one is used
            // instead; Android requires the two-argument constructor and fails without it.
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            try
            {
                if (ctor != null) return (View)ctor.Invoke(new object[] { _context, attrs });
                ctor = type.GetConstructor(new[] { typeof(Context) });
                if (ctor != null) return (View)ctor.Invoke(new object[] { _context });
            }
            catch (TargetInvocationException ex) { throw new InflateException("Binary XML file: Error inflating class " + tag + ": " + ex.InnerException?.Message, ex.InnerException); }
            throw new InflateException("Binary XML file: Error inflating class " + tag + " (no constructor (Context, IAttributeSet))");
        }

        static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] PlainNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        /// <summary>A layout element name to its view class: a plain name is a platform widget; a dotted one
        /// is a class whose full name matches (case aside) in any loaded assembly.</summary>
        internal static Type ViewType(string tag)
        {
            lock (TypeCache)
            {
                if (TypeCache.TryGetValue(tag, out var t)) return t;
                var mine = typeof(View).Assembly;
                if (!tag.Contains("."))
                    t = PlainNamespaces.Select(ns => mine.GetType(ns + tag, false, true)).FirstOrDefault(x => x != null);
                else
                {
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                        t = types.FirstOrDefault(x => typeof(View).IsAssignableFrom(x) && string.Equals(x.FullName?.Replace('+', '.'), tag, StringComparison.OrdinalIgnoreCase));
                        if (t != null) break;
                    }
                }
                TypeCache[tag] = t;
                return t;
            }
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>The platform's own list item layouts (android.R.layout.*).</summary>
    static class BuiltInLayouts
    {
        /// <summary>The support library's simple item layouts, when the app's Resources/layout has no file for them.</summary>
        internal static View ByName(Context c, string name)
        {
            if (name == null || System.IO.File.Exists(System.IO.Path.Combine(HostResources.ResourcesDir, "layout", name + ".xml"))) return null;
            switch (name)
            {
                case "support_simple_spinner_item":
                case "support_simple_spinner_dropdown_item":
                case "simple_spinner_item":
                case "simple_spinner_dropdown_item":
                case "simple_list_item_1":
                    return new Android.Widget.TextView(c) { Id = Android.Resource.Id.Text1 };
                default: return null;
            }
        }

        internal static View Create(Context c, int id)
        {
            switch (id)
            {
                case Android.Resource.Layout.SimpleListItem1:
                case Android.Resource.Layout.SimpleSpinnerItem:
                case Android.Resource.Layout.SimpleSpinnerDropDownItem:
                case Android.Resource.Layout.SimpleDropDownItem1Line:
                    return new Android.Widget.TextView(c) { Id = Android.Resource.Id.Text1 };
                case Android.Resource.Layout.SimpleListItemSingleChoice:
                case Android.Resource.Layout.SimpleListItemMultipleChoice:
                case Android.Resource.Layout.SimpleListItemChecked:
                    return new Android.Widget.CheckedTextView(c) { Id = Android.Resource.Id.Text1 };
                case Android.Resource.Layout.SimpleListItem2:
                    // Android builds this layout as a TwoLineListItem with text1 above text2; here
                    // the two TextViews go into a plain LinearLayout.
                    var l = new Android.Widget.LinearLayout(c);
                    l.AddView(new Android.Widget.TextView(c) { Id = Android.Resource.Id.Text1 });
                    l.AddView(new Android.Widget.TextView(c) { Id = Android.Resource.Id.Text2 });
                    return l;
                default: return null;
            }
        }
    }
}
