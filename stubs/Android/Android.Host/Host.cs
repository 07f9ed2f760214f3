// Stand-in for the Android host: the host's public API. The driver (Driver.cs) and in-process tests use it
// the same way: Host.Start(appAssembly), then Host.Command("tap btnLogin") returns the printed screen.
//
// Commands (ID is a Resource.Id name, "android:NAME" or a number; views in dialogs are found first):
//   screen                      print the screen again
//   tap ID                      click; a view without a listener passes the tap to its list row;
//                               on a map: a map click at its centre
//   longtap ID                  long click (or the row's ItemLongClick)
//   type ID TEXT                set the text (TextChanged runs; an AutoComplete filters); a search view's
//                               query; on a map "LAT LON" is a map click there
//   check ID                    toggle a check box, switch or radio button
//   select ID N                 spinner item, tab (TabLayout, TabHost), pager page, radio group button
//   row ID N                    tap row N of a list, grid, recycler view, spinner, or an AutoComplete drop-down
//   rowtap ID N CHILDID         tap a view inside row N
//   menu ITEMID | menu home     options menu, toolbar or navigation item; home is the up/drawer button
//   dialog positive|negative|neutral|item N    answer the top dialog
//   back                        cancel the top dialog, else the activity's OnBackPressed
//   wait SECONDS                run the UI loop for that long (posted and delayed work, async continuations)
//   gps LAT LON                 a location fix for the listeners and fused clients
//   start CLASS [key=value ...] start a registered activity with text extras (read as any type)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public static class Host
    {
        /// <summary>Set when the app exits (Java.Lang.JavaSystem.Exit, Process.KillProcess); the driver ends.</summary>
        public static int? ExitCode { get; private set; }

        internal static void Exit(int status)
        {
            ExitCode = status;
            if (UiThread.IsUiThread) throw new HostExitException(status);
            // Another thread of the process stops here; the driver ends the process.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>Loads the app's resources, makes the calling thread the UI thread and starts the
        /// MainLauncher activity (or the named one). Returns the screen.</summary>
        public static string Start(Assembly app, string activity = null)
        {
            UiThread.Attach();
            HostResources.Load(app);
            ExitCode = null;
            Type type;
            if (activity != null) type = ActivityManager.FindActivity(activity) ?? throw new ArgumentException("no activity " + activity);
            else type = ActivityManager.ActivityTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>().MainLauncher)
                    ?? throw new InvalidOperationException("the app has no activity with MainLauncher = true");
            var intent = new Intent(Application.Context, type).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
            Run(() => ActivityManager.Launch(intent));
            return Settle();
        }

        /// <summary>Ends every activity and forgets the host's state (for tests that start the app again).</summary>
        public static void Stop()
        {
            ActivityManager.Reset();
            UiThread.Clear();
            Screen.Dialogs.Clear();
            Screen.TakeEvents();
            SharedPreferences.Forget();
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (HostExitException) { }
        }

        static string Settle()
        {
            try { UiThread.Settle(TimeSpan.FromSeconds(30)); } catch (HostExitException) { }
            return Screen.Print();
        }

        /// <summary>Runs one driver command and returns the screen printed after it.</summary>
        public static string Command(string line)
        {
            // The caller's thread is the UI thread (a test runner may call from another thread than Start's).
            if (!UiThread.IsUiThread) UiThread.Attach();
            var error = Do(line);
            var screen = Settle();
            return error == null ? screen : "error: " + error + System.Environment.NewLine + screen;
        }

        static string Do(string line)
        {
            var parts = Split(line);
            if (parts.Count == 0) return null;
            var cmd = parts[0].ToLowerInvariant();
            string Arg(int i) => i < parts.Count ? parts[i] : throw new ArgumentException("usage: " + Usage(cmd));
            try
            {
                switch (cmd)
                {
                    case "screen": break;
                    case "tap": Run(() => Tap(Find(Arg(1)))); break;
                    case "longtap":
                        {
                            var v = Find(Arg(1));
                            Run(() => LongTap(v));
                            break;
                        }
                    case "type":
                        {
                            var v = Find(Arg(1));
                            var text = string.Join(" ", parts.Skip(2));
                            Run(() => Type(v, text));
                            break;
                        }
                    case "check":
                        {
                            var v = Find(Arg(1));
                            Run(() =>
                            {
                                if (!v.Enabled) throw new InvalidOperationException(Describe(v) + " is disabled");
                                if (v is CompoundButton || v is CheckedTextView) v.PerformClick();
                                else throw new InvalidOperationException(Describe(v) + " cannot be checked");
                            });
                            break;
                        }
                    case "select":
                        {
                            var v = Find(Arg(1));
                            var n = Int(Arg(2));
                            Run(() => Select(v, n));
                            break;
                        }
                    case "row":
                        {
                            var v = Find(Arg(1));
                            var n = Int(Arg(2));
                            Run(() => Row(v, n));
                            break;
                        }
                    case "rowtap":
                        {
                            var v = Find(Arg(1));
                            var n = Int(Arg(2));
                            var child = Arg(3);
                            Run(() => Tap(Within(RowView(v, n), child)));
                            break;
                        }
                    case "menu": { var id = Arg(1); Run(() => Menu(id)); break; }
                    case "dialog":
                        {
                            var which = Arg(1).ToLowerInvariant();
                            var n = which == "item" ? Int(Arg(2)) : -1;
                            var d = Screen.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
                            Run(() => d.HostAnswer(which, n));
                            break;
                        }
                    case "back": Run(ActivityManager.Back); break;
                    case "wait":
                        {
                            var s = double.Parse(Arg(1), CultureInfo.InvariantCulture);
                            try { UiThread.RunFor(TimeSpan.FromSeconds(s)); } catch (HostExitException) { }
                            break;
                        }
                    case "gps":
                        {
                            var lat = double.Parse(Arg(1), CultureInfo.InvariantCulture);
                            var lon = double.Parse(Arg(2), CultureInfo.InvariantCulture);
                            LocationManager.HostFix(lat, lon);
                            break;
                        }
                    case "start":
                        {
                            var type = ActivityManager.FindActivity(Arg(1)) ?? throw new ArgumentException("no activity " + parts[1]);
                            var intent = new Intent(Application.Context, type);
                            foreach (var kv in parts.Skip(2))
                            {
                                var eq = kv.IndexOf('=');
                                if (eq <= 0) throw new ArgumentException("extras are key=value: " + kv);
                                intent.HostPutText(kv.Substring(0, eq), kv.Substring(eq + 1));
                            }
                            Run(() => ActivityManager.Start(intent, ActivityManager.Top, -1));
                            break;
                        }
                    default: throw new ArgumentException("unknown command " + cmd + "; commands: screen, tap, longtap, type, check, select, row, rowtap, menu, dialog, back, wait, gps, start, quit");
                }
            }
            catch (HostExitException) { }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // The driver's own refusals (no such view, disabled ...) say what; the app's exceptions say where too.
                var own = (e is ArgumentException || e is InvalidOperationException || e is FormatException) && e.TargetSite?.DeclaringType?.Assembly == typeof(Host).Assembly;
                if (own) return e.Message;
                Android.Util.Log.Write("AndroidRuntime", "FATAL EXCEPTION on the UI thread: " + e);
                var at = new System.Diagnostics.StackTrace(e, false).GetFrames()?.FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly != typeof(Host).Assembly)?.GetMethod();
                return e.GetType().FullName + ": " + e.Message + (at != null ? " (at " + at.DeclaringType?.FullName + "." + at.Name + ")" : "");
            }
            lock (UiThread.Errors) return null;
        }

        static string Usage(string cmd)
        {
            switch (cmd)
            {
                case "tap": case "longtap": case "check": return cmd + " ID";
                case "type": return "type ID TEXT";
                case "select": case "row": return cmd + " ID N";
                case "rowtap": return "rowtap ID N CHILDID";
                case "menu": return "menu ITEMID";
                case "dialog": return "dialog positive|negative|neutral|item N";
                case "wait": return "wait SECONDS";
                case "gps": return "gps LAT LON";
                case "start": return "start CLASS [key=value ...]";
                default: return cmd;
            }
        }

        static int Int(string s) => int.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Splits a command line on spaces; "double quotes" keep spaces in one argument.</summary>
        static List<string> Split(string line)
        {
            var parts = new List<string>();
            var cur = new System.Text.StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (c == ' ' && !quoted) { if (any || cur.Length > 0) parts.Add(cur.ToString()); cur.Clear(); any = false; continue; }
                cur.Append(c);
            }
            if (any || cur.Length > 0) parts.Add(cur.ToString());
            return parts;
        }

        static string Describe(View v) => Screen.Id(v.Id) ?? v.GetType().Name;

        /// <summary>An id name of the app's Resource.Id (or "android:name") or a number.</summary>
        public static int IdOf(string id)
        {
            if (int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n)) return n;
            if (id.StartsWith("android:")) return HostResources.BuiltInId(id.Substring(8));
            var v = HostResources.Value("Id", id);
            if (v == 0) throw new ArgumentException("no id " + id);
            return v;
        }

        /// <summary>The roots the driver searches: open dialogs (last first), then the top activity.</summary>
        static IEnumerable<View> Roots()
        {
            foreach (var d in Screen.Dialogs.AsEnumerable().Reverse()) yield return d.HostContent;
            var top = ActivityManager.Top;
            if (top != null) yield return top.HostDecor;
        }

        /// <summary>The view with the id on the screen (dialogs first, then the activity; shown views first).</summary>
        public static View Find(string id)
        {
            var n = IdOf(id);
            foreach (var r in Roots())
            {
                var v = FindShown(r, n) ?? r.FindViewById(n);
                if (v != null) return v;
            }
            // An options menu item's action view (a search view in the toolbar) answers to the item's id.
            if (ActivityManager.Top?.HostOptionsMenu?.FindItem(n)?.ActionView is View action) return action;
            throw new ArgumentException("no view " + id + " on the screen");
        }

        static IEnumerable<View> Walk(View v)
        {
            yield return v;
            if (v is ViewGroup g) foreach (var c in g.Children.ToList()) foreach (var x in Walk(c)) yield return x;
        }

        static View FindShown(View v, int id)
        {
            if (v.Visibility != ViewStates.Visible || Screen.ClosedDrawer(v)) return null;
            if (v.Id == id) return v;
            if (v is ViewGroup g) foreach (var c in g.Children.ToList()) { var r = FindShown(c, id); if (r != null) return r; }
            return null;
        }

        static View Within(View row, string id)
        {
            var n = IdOf(id);
            return row.FindViewById(n) ?? throw new ArgumentException("no view " + id + " in the row");
        }

        static void Tap(View v)
        {
            if (!v.Enabled) throw new InvalidOperationException(Describe(v) + " is disabled");
            if (!Screen.Shown(v)) throw new InvalidOperationException(Describe(v) + " is not shown");
            if (!v.HasClickHandler && MapIn(v) is Android.Gms.Maps.MapView map)
            {
                // A tap on a map is a tap at its centre (the camera's target).
                var t = map.HostMap.CameraPosition.Target;
                map.HostMap.HostClick(t.Latitude, t.Longitude);
                return;
            }
            if (!v.PerformClick())
            {
                // A tap on a view without its own listener goes to the row it sits in (Android's list item click).
                for (var p = v.Parent as View; p != null; p = p.Parent as View)
                {
                    if (p.Parent is AdapterView av && av.Rows.Contains(p)) { av.HostTapRow(av.Rows.IndexOf(p)); return; }
                    if (p.HasClickHandler) { p.PerformClick(); return; }
                }
                if (!(v is EditText)) throw new InvalidOperationException(Describe(v) + " does nothing on a tap");
                v.RequestFocus();
            }
        }

        static Android.Gms.Maps.MapView MapIn(View v) => Walk(v).OfType<Android.Gms.Maps.MapView>().FirstOrDefault(m => m.HostMap != null);

        static void LongTap(View v)
        {
            if (!v.Enabled) throw new InvalidOperationException(Describe(v) + " is disabled");
            if (!Screen.Shown(v)) throw new InvalidOperationException(Describe(v) + " is not shown");
            if (v.PerformLongClick()) return;
            // As a tap: a long press on a view without its own listener goes to the row it sits in.
            for (var p = v.Parent as View; p != null; p = p.Parent as View)
            {
                if (p.Parent is AdapterView av && av.Rows.Contains(p)) { av.HostLongTapRow(av.Rows.IndexOf(p)); return; }
                if (p.PerformLongClick()) return;
            }
        }

        static void Type(View v, string text)
        {
            if (!v.Enabled) throw new InvalidOperationException(Describe(v) + " is disabled");
            if (v is Android.Support.V7.Widget.SearchView sv) { sv.SetQuery(text, false); return; }
            // A map takes "LAT LON" (or "LAT,LON"): a tap on the map at that point.
            if (MapIn(v) is Android.Gms.Maps.MapView map)
            {
                var p = text.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length != 2) throw new ArgumentException("a map takes LAT LON");
                map.HostMap.HostClick(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture));
                return;
            }
            if (!(v is TextView t)) throw new InvalidOperationException(Describe(v) + " takes no text");
            t.RequestFocus();
            t.Text = text;
        }

        static void Select(View v, int n)
        {
            switch (v)
            {
                case Android.Support.Design.Widget.TabLayout tl:
                    (tl.GetTabAt(n) ?? throw new ArgumentOutOfRangeException(nameof(n), "no tab " + n)).Select();
                    break;
                case Android.Support.V4.View.ViewPager vp:
                    if (vp.Adapter == null || n < 0 || n >= vp.Adapter.Count) throw new ArgumentOutOfRangeException(nameof(n), "no page " + n);
                    vp.CurrentItem = n;
                    break;
                case AdapterView a: if (n < 0 || n >= a.Count) throw new ArgumentOutOfRangeException(nameof(n), "no item " + n); a.SetSelection(n); break;
                case TabHost th: th.CurrentTab = n; break;
                case RadioGroup rg:
                    var buttons = rg.Children.OfType<RadioButton>().ToList();
                    if (n < 0 || n >= buttons.Count) throw new ArgumentOutOfRangeException(nameof(n), "no button " + n);
                    buttons[n].PerformClick();
                    break;
                default: throw new InvalidOperationException(Describe(v) + " has nothing to select");
            }
        }

        static void Row(View v, int n)
        {
            switch (v)
            {
                case Android.Support.V7.Widget.RecyclerView rv:
                    if (!rv.HostRow(n).ItemView.PerformClick()) throw new InvalidOperationException("row " + n + " does nothing on a tap");
                    break;
                case AutoCompleteTextView ac: ac.HostPick(n); break;
                case AdapterView a: a.HostTapRow(n); break;
                default: throw new InvalidOperationException(Describe(v) + " has no rows");
            }
        }

        static View RowView(View v, int n)
        {
            if (v is Android.Support.V7.Widget.RecyclerView rv) return rv.HostRow(n).ItemView;
            if (v is AdapterView a)
            {
                if (n < 0 || n >= a.Rows.Count) throw new ArgumentOutOfRangeException(nameof(n), "no row " + n + " (" + a.Rows.Count + " rows)");
                return a.Rows[n];
            }
            throw new InvalidOperationException(Describe(v) + " has no rows");
        }

        static void Menu(string id)
        {
            var n = id == "home" ? Android.Resource.Id.Home : IdOf(id);
            var top = ActivityManager.Top ?? throw new InvalidOperationException("no activity");
            // Menus of toolbars that are not the action bar, and of navigation views, answer first.
            var supportBar = (top as Android.Support.V7.App.AppCompatActivity)?.HostToolbar;
            foreach (var v in Roots().SelectMany(Walk))
            {
                if (v is Android.Support.V7.Widget.Toolbar tb && (tb != supportBar || n == Android.Resource.Id.Home) && tb.HostMenuSelect(n)) return;
                if (v is Android.Support.Design.Widget.NavigationView nv && nv.HostMenuSelect(n)) return;
            }
            var target = top.HostChildActivity ?? top;
            if (top.HostMenuStale && top.HostState == HostLifecycle.Resumed) top.HostBuildMenu();
            var item = top.HostOptionsMenu?.FindItem(n) as HostMenuItem;
            if (item == null && n == Android.Resource.Id.Home) item = new HostMenuItem(top, 0, n, 0, "home");
            if (item == null) throw new ArgumentException("no menu item " + id);
            if (!item.IsVisible || !item.IsEnabled) throw new InvalidOperationException("menu item " + id + " is not shown or not enabled");
            if (item.ClickListener != null && item.ClickListener.OnMenuItemClick(item)) return;
            top.OnOptionsItemSelected(item);
        }
    }

    /// <summary>Thrown to unwind the app's code when it exits the process.</summary>
    public sealed class HostExitException : Exception
    {
        public HostExitException(int status) : base("the app exited with status " + status) { Status = status; }
        public int Status { get; }
    }
}
