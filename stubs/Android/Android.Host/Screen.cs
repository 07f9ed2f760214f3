// Stand-in for the Android host: what the driver prints after each command — the activity, its view
// tree, rows of lists, open dialogs, toasts and other events since the last command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public static class Screen
    {
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly List<string> Events = new List<string>();

        public static IReadOnlyList<Dialog> OpenDialogs => Dialogs.ToList();

        internal static void AddToast(string text) { lock (Events) Events.Add("toast \"" + text + "\""); }
        internal static void AddEvent(string text) { lock (Events) Events.Add(text); }

        /// <summary>The events (toasts, snackbars, started activities, outside intents) since the last call.</summary>
        public static List<string> TakeEvents()
        {
            lock (Events) { var l = Events.ToList(); Events.Clear(); return l; }
        }

        public static string Id(int id)
        {
            if (id == -1 || id == 0) return null;
            var n = HostResources.Name("Id", id);
            return n == null ? id.ToString() : n.StartsWith("host_") ? null : n;
        }

        /// <summary>Prints the screen as the driver shows it.</summary>
        public static string Print()
        {
            var sb = new StringBuilder();
            var top = ActivityManager.Top;
            if (top == null) sb.AppendLine("activity: (none)");
            else
            {
                sb.Append("activity: ").Append(top.GetType().FullName);
                var title = HostTitle(top);
                if (!string.IsNullOrEmpty(title)) sb.Append(" \"").Append(Esc(title)).Append('"');
                sb.AppendLine();
                PrintView(sb, top.HostDecor, 1, true);
                var menu = top.HostOptionsMenu;
                if (menu != null && menu.All().Any(i => i.IsVisible))
                    sb.AppendLine("  menu: " + string.Join(", ", menu.All().Where(i => i.IsVisible).Select(i => (Id(i.ItemId) ?? "-") + " \"" + Esc(i.Title) + "\"" + (i.IsEnabled ? "" : " disabled"))));
            }
            foreach (var d in Dialogs.ToList())
            {
                sb.Append("dialog: ").Append(d.GetType().FullName);
                if (d.HostOwner != null) sb.Append(" (").Append(d.HostOwner.GetType().FullName).Append(')');
                if (!string.IsNullOrEmpty(d.HostTitle)) sb.Append(" \"").Append(Esc(d.HostTitle)).Append('"');
                sb.AppendLine();
                foreach (var line in d.HostDescribe()) sb.Append("  ").AppendLine(line);
                PrintView(sb, d.HostContent, 1, true);
            }
            foreach (var e in TakeEvents()) sb.AppendLine(e);
            lock (UiThread.Errors)
            {
                foreach (var e in UiThread.Errors) sb.AppendLine("error: " + e);
                UiThread.Errors.Clear();
            }
            return sb.ToString();
        }

        internal static string HostTitle(Activity a)
        {
            var t = a.Title;
            return t;
        }

        static string Esc(string s) => s?.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"");

        /// <summary>One line for a view: its id, type and state; containers without id or text are skipped.</summary>
        internal static string Describe(View v)
        {
            var sb = new StringBuilder();
            var id = Id(v.Id);
            sb.Append(id ?? "-").Append(' ').Append(v.GetType().Name);
            switch (v)
            {
                case CompoundButton c: sb.Append(c.Checked ? " [x]" : " [ ]"); if (!string.IsNullOrEmpty(c.Text)) sb.Append(" \"").Append(Esc(c.Text)).Append('"'); break;
                case TextView t:
                    if (t.Text.Length > 0 || !(t is EditText)) sb.Append(" \"").Append(Esc(t.Text)).Append('"');
                    if (t is EditText && t.Text.Length == 0 && t.Hint != null) sb.Append(" hint=\"").Append(Esc(t.Hint)).Append('"');
                    if (t.Error != null) sb.Append(" error=\"").Append(Esc(t.Error)).Append('"');
                    break;
                case ImageView i: if (i.HostSource != null) sb.Append(" src=").Append(i.HostSource); break;
                case ProgressBar p: if (!p.Indeterminate) sb.Append(" ").Append(p.Progress).Append('/').Append(p.Max); break;
            }
            foreach (var extra in HostExtras(v)) sb.Append(' ').Append(extra);
            if (!v.Enabled) sb.Append(" disabled");
            if (v.Visibility == ViewStates.Invisible) sb.Append(" invisible");
            if (v.Visibility == ViewStates.Gone) sb.Append(" gone");
            return sb.ToString();
        }

        /// <summary>What some views say of themselves beyond their text (toolbars, pagers, tabs, web views, drawers).</summary>
        static IEnumerable<string> HostExtras(View v)
        {
            switch (v)
            {
                case Android.Support.V7.Widget.Toolbar t: foreach (var x in t.HostDescribe()) yield return x; break;
                case Android.Support.V7.Widget.SearchView sv: yield return "query=\"" + Esc(sv.Query) + "\""; break;
                case Android.Support.V4.View.ViewPager p: yield return "page " + p.CurrentItem + "/" + (p.Adapter?.Count ?? 0); break;
                case Android.Support.Design.Widget.TabLayout tl: yield return "tabs: " + string.Join(", ", tl.HostTabs()); break;
                case TabHost th: yield return "tabs: " + string.Join(", ", th.HostTabs()); break;
                case Android.Webkit.WebView w: yield return "url=" + (w.Url ?? "(none)"); break;
                case Android.Support.V4.Widget.DrawerLayout d:
                    foreach (var c in d.Children.Skip(1)) yield return (Id(c.Id) ?? c.GetType().Name) + (d.HostIsOpen(c) ? " open" : " closed");
                    break;
                case Android.Support.Design.Widget.NavigationView nv:
                    if (nv.Menu is HostMenu m) yield return "menu: " + string.Join(", ", m.All().Where(i => i.IsVisible).Select(i => (Id(i.ItemId) ?? "-") + " \"" + Esc(i.Title) + "\""));
                    break;
                case Android.Gms.Maps.MapView mv when mv.HostMap != null:
                    var cam = mv.HostMap.CameraPosition;
                    yield return "camera=" + cam.Target.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + cam.Target.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + " zoom " + cam.Zoom;
                    foreach (var mk in mv.HostMap.Markers)
                        yield return "marker=" + mk.Position.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + mk.Position.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + (mk.Title != null ? " \"" + Esc(mk.Title) + "\"" : "");
                    break;
            }
        }

        static bool Worth(View v) => Screen.Id(v.Id) != null || v is Android.Gms.Maps.MapView || v is TextView || v is ImageView && ((ImageView)v).HostSource != null || v is AdapterView || HostExtras(v).Any() || v.GetType().Assembly != typeof(View).Assembly;

        internal static void PrintView(StringBuilder sb, View v, int depth, bool root = false)
        {
            var shown = !root && Worth(v);
            if (shown) sb.Append(new string(' ', depth * 2)).AppendLine(Describe(v));
            if (v.Visibility == ViewStates.Gone) return;
            var inner = shown ? depth + 1 : depth;
            if (ClosedDrawer(v)) return;
            if (v is AdapterView av)
            {
                if (v is Spinner sp)
                {
                    for (int i = 0; i < av.Rows.Count; i++)
                        sb.Append(new string(' ', inner * 2)).Append(i == sp.SelectedItemPosition ? "* " : "  ").Append("item ").Append(i).Append(": ").AppendLine(RowText(av.Rows[i]));
                    return;
                }
                for (int i = 0; i < av.Rows.Count; i++)
                {
                    sb.Append(new string(' ', inner * 2)).Append("row ").Append(i).Append(':').AppendLine();
                    PrintView(sb, av.Rows[i], inner + 1);
                }
                return;
            }
            if (v is Android.Support.V4.View.ViewPager vp)
            {
                for (int i = 0; i < (vp.Adapter?.Count ?? 0); i++)
                {
                    if (i != vp.CurrentItem) { sb.Append(new string(' ', inner * 2)).Append("page ").Append(i).AppendLine(" (off screen)"); continue; }
                    sb.Append(new string(' ', inner * 2)).Append("* page ").Append(i).Append(':').AppendLine();
                    foreach (var page in vp.Children.Where(c => vp.HostPosition(c) == i).ToList()) PrintView(sb, page, inner + 1);
                }
                return;
            }
            if (v is Android.Support.V7.Widget.RecyclerView rv)
            {
                for (int i = 0; i < rv.HostHolders.Count; i++)
                {
                    sb.Append(new string(' ', inner * 2)).Append("row ").Append(i).Append(':').AppendLine();
                    PrintView(sb, rv.HostHolders[i].ItemView, inner + 1);
                }
                return;
            }
            if (v is AutoCompleteTextView ac && ac.IsPopupShowing)
            {
                for (int i = 0; i < ac.DropDownRows.Count; i++)
                    sb.Append(new string(' ', inner * 2)).Append("drop-down ").Append(i).Append(": ").AppendLine(RowText(ac.DropDownRows[i]));
            }
            if (v is ViewGroup g)
                foreach (var c in g.Children.ToList()) PrintView(sb, c, inner);
        }

        /// <summary>A drawer of a DrawerLayout that is closed: off the screen, as on Android.</summary>
        internal static bool ClosedDrawer(View v) =>
            v.Parent is Android.Support.V4.Widget.DrawerLayout d && d.IndexOfChild(v) > 0 && !d.HostIsOpen(v)
            || v.Parent is Android.Support.V4.View.ViewPager p && p.HostPosition(v) != p.CurrentItem;

        /// <summary>Shown to the user: visible up to the root and not in a closed drawer.</summary>
        internal static bool Shown(View v)
        {
            for (var x = v; x != null; x = x.Parent as View)
                if (x.Visibility != ViewStates.Visible || ClosedDrawer(x)) return false;
            return true;
        }

        /// <summary>The texts of a row's views, joined.</summary>
        internal static string RowText(View v)
        {
            var parts = new List<string>();
            void Walk(View x)
            {
                if (x.Visibility == ViewStates.Gone) return;
                if (x is TextView t && t.Text.Length > 0) parts.Add("\"" + Esc(t.Text) + "\"");
                if (x is ViewGroup g) foreach (var c in g.Children) Walk(c);
            }
            Walk(v);
            return string.Join(" ", parts);
        }
    }
}
