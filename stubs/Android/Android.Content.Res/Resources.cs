// Stand-in for the Android host: Android.Content.Res (resources from the app's values/ files).
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// Always false, leaving outValue unset; Android fills it and returns true when the
            /// theme defines the attribute.
            /// </summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs) => false;
        }

        static readonly Resources Shared = new Resources();
        internal static Resources Instance(Context c) => Shared;
        public static Resources System => Shared;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        public string GetString(int id)
        {
            switch (id)
            {
                case Android.Resource.String.Ok: return "OK";
                case Android.Resource.String.Cancel: return "Cancel";
                case Android.Resource.String.Yes: return "Yes";
                case Android.Resource.String.No: return "No";
            }
            return HostResources.GetString(id);
        }
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => JavaFormat(GetString(id), formatArgs);
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));
        public string[] GetStringArray(int id) => HostResources.GetStringArray(id);
        public int[] GetIntArray(int id) => Array.ConvertAll(HostResources.GetStringArray(id), s => int.Parse(s));
        public Color GetColor(int id) => new Color(HostResources.GetColor(id));
        public Color GetColor(int id, Theme theme) => GetColor(id);
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));
        public Drawable GetDrawable(int id) => new Drawable { ResourceId = id };
        public Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
        public float GetDimension(int id) => GetDimensionPixelSize(id);
        public int GetDimensionPixelSize(int id)
        {
            var v = HostResources.Value("@dimen/" + HostResources.Name("Dimen", id));
            var digits = new string(TakeNumber(v));
            // Keeps only the leading digits and dots, so the unit is dropped and the number is
            // always scaled by Density; a missing or unparsable value gives 0 where Android throws
            // NotFoundException.
            return float.TryParse(digits, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var f) ? (int)(f * DisplayMetrics.Density) : 0;
        }
        /// <summary>
        /// Ignores id and returns 0, and GetBoolean returns false; Android reads the resource and
        /// throws NotFoundException for an unknown id.
        /// </summary>
        public int GetInteger(int id) => 0;
        public bool GetBoolean(int id) => false;
        public int GetIdentifier(string name, string defType, string defPackage) => HostResources.Value(char.ToUpperInvariant(defType[0]) + defType.Substring(1), name);
        public string GetResourceName(int resid) => HostResources.Name("Id", resid);
        public string GetResourceEntryName(int resid) => HostResources.Name("Id", resid) ?? HostResources.Name("Drawable", resid);

        static char[] TakeNumber(string s) { var l = new global::System.Collections.Generic.List<char>(); foreach (var c in s ?? "") { if (char.IsDigit(c) || c == '.') l.Add(c); else break; } return l.ToArray(); }

        // Java's %s/%d/%1$s formats.
        internal static string JavaFormat(string format, object[] args)
        {
            int auto = 0;
            return global::System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?[-#+ 0,(]*\d*(?:\.\d+)?([sdfx%])", m =>
            {
                if (m.Groups[2].Value == "%") return "%";
                var i = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : auto++;
                var a = i < args.Length ? args[i] : null;
                return Convert.ToString(a is Java.Lang.Object o ? Java.Lang.Object.Unwrap(o) : a, global::System.Globalization.CultureInfo.InvariantCulture);
            });
        }
    }

    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
        public void SetLayoutDirection(Java.Util.Locale locale) { }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public int DefaultColor { get; private set; }
        public static ColorStateList ValueOf(Color color) => new ColorStateList { DefaultColor = color.ToArgb() };
    }

    public class AssetManager : Java.Lang.Object
    {
        public global::System.IO.Stream Open(string fileName) => global::System.IO.File.OpenRead(global::System.IO.Path.Combine(HostResources.ResourcesDir, "..", "Assets", fileName));
        /// <summary>
        /// Always empty here; Android lists the asset names under path.
        /// </summary>
        public string[] List(string path) => new string[0];
    }
}
