// Stand-in for the Android host: the Java.Util, Java.IO, Java.Text, Java.Nio and Java.Net types the app uses.
using System;
using System.Globalization;
using System.IO;

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid _g;
        UUID(Guid g) { _g = g; }
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public static UUID RandomUUID() => new UUID(Guid.NewGuid());
        public override string ToString() => _g.ToString();
        public override bool Equals(object obj) => obj is UUID u && u._g == _g;
        public override int GetHashCode() => _g.GetHashCode();
    }

    public sealed class Locale : Java.Lang.Object
    {
        readonly CultureInfo _c;
        public Locale(string language) { _c = CultureInfo.GetCultureInfo(language); }
        public Locale(string language, string country) { _c = CultureInfo.GetCultureInfo(language + "-" + country); }
        Locale(CultureInfo c) { _c = c; }
        /// <summary>
        /// Starts as the invariant culture here, not the device's locale as on Android.
        /// </summary>
        public static Locale Default { get; set; } = new Locale(CultureInfo.InvariantCulture);
        public static Locale English => new Locale("en");
        public static Locale Us => new Locale("en", "US");
        public string Language => _c.TwoLetterISOLanguageName;
        public static void SetDefault(Locale l) => Default = l;
    }

    public class TimeZone : Java.Lang.Object
    {
        internal TimeZoneInfo Info;
        public static TimeZone GetTimeZone(string id)
        {
            try { return new TimeZone { Info = TimeZoneInfo.FindSystemTimeZoneById(id), ID = id }; }
            catch (Exception) { return new TimeZone { Info = TimeZoneInfo.Utc, ID = "GMT" }; }
        }
        public static TimeZone Default => new TimeZone { Info = TimeZoneInfo.Local, ID = TimeZoneInfo.Local.Id };
        public string ID { get; private set; }
        public int RawOffset => (int)Info.BaseUtcOffset.TotalMilliseconds;
        public int GetOffset(long date) => (int)Info.GetUtcOffset(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(date)).TotalMilliseconds;
    }

    public class Date : Java.Lang.Object
    {
        public Date() { Time = Java.Lang.JavaSystem.CurrentTimeMillis(); }
        public Date(long date) { Time = date; }
        public long Time { get; set; }
    }

    public class Calendar : Java.Lang.Object
    {
        public const int Year = 1, Month = 2, DayOfMonth = 5, HourOfDay = 11, Hour = 10, Minute = 12, Second = 13, Millisecond = 14, DayOfWeek = 7, DayOfYear = 6;
        DateTime _utc = DateTime.UtcNow;
        TimeZone _zone = TimeZone.Default;
        public static Calendar Instance => new Calendar();
        public static Calendar GetInstance(TimeZone zone) => new Calendar { _zone = zone };
        /// <summary>
        /// The locale argument is ignored; the calendar uses the default zone.
        /// </summary>
        public static Calendar GetInstance(Locale locale) => new Calendar();
        DateTime Local => TimeZoneInfo.ConvertTimeFromUtc(_utc, _zone.Info);
        public void Set(int year, int month, int day, int hour, int minute, int second)
        {
            // Milliseconds end up as zero here, whereas Java's six-argument set leaves the
            // millisecond field unchanged.
            var local = new DateTime(year, 1, 1).AddMonths(month).AddDays(day - 1).AddHours(hour).AddMinutes(minute).AddSeconds(second);
            _utc = TimeZoneInfo.ConvertTimeToUtc(local, _zone.Info);
        }
        public int Get(int field)
        {
            var d = Local;
            switch (field)
            {
                case Year: return d.Year;
                case Month: return d.Month - 1;
                case DayOfMonth: return d.Day;
                case HourOfDay: return d.Hour;
                case Hour: return d.Hour % 12;
                case Minute: return d.Minute;
                case Second: return d.Second;
                case Millisecond: return d.Millisecond;
                case DayOfWeek: return (int)d.DayOfWeek + 1;
                case DayOfYear: return d.DayOfYear;
                // Any field not listed, such as ERA or AM_PM, gives 0 in this stub, unlike Java,
                // which returns its real value.
                default: return 0;
            }
        }
        public long TimeInMillis
        {
            get => (long)(_utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            set => _utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(value);
        }
        /// <summary>
        /// Fields outside the listed cases (Hour, Millisecond, DayOfWeek, DayOfYear and others) are
        /// silently ignored here, while Java's set applies them.
        /// </summary>
        public void Set(int field, int value)
        {
            var d = Local;
            switch (field)
            {
                case Year: d = d.AddYears(value - d.Year); break;
                case Month: d = d.AddMonths(value - (d.Month - 1)); break;
                case DayOfMonth: d = d.AddDays(value - d.Day); break;
                case HourOfDay: d = d.AddHours(value - d.Hour); break;
                case Minute: d = d.AddMinutes(value - d.Minute); break;
                case Second: d = d.AddSeconds(value - d.Second); break;
            }
            _utc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(d, DateTimeKind.Unspecified), _zone.Info);
        }
        /// <summary>
        /// Only the listed fields move the date; Millisecond and any other field are ignored here,
        /// unlike Java's add.
        /// </summary>
        public void Add(int field, int amount)
        {
            var d = Local;
            switch (field)
            {
                case Year: d = d.AddYears(amount); break;
                case Month: d = d.AddMonths(amount); break;
                case DayOfMonth: case DayOfYear: d = d.AddDays(amount); break;
                case HourOfDay: case Hour: d = d.AddHours(amount); break;
                case Minute: d = d.AddMinutes(amount); break;
                case Second: d = d.AddSeconds(amount); break;
            }
            _utc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(d, DateTimeKind.Unspecified), _zone.Info);
        }
        public Date Time { get => new Date(TimeInMillis); set => TimeInMillis = value.Time; }
        public TimeZone TimeZone { get => _zone; set => _zone = value; }
    }
}

namespace Java.IO
{
    public interface ISerializable : Android.Runtime.IJavaObject { }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message, System.Exception inner = null) : base(message, inner) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        readonly string _path;
        public File(string pathname) { _path = pathname; }
        public File(string parent, string child) { _path = System.IO.Path.Combine(parent ?? "", child); }
        public File(File parent, string child) { _path = System.IO.Path.Combine(parent?._path ?? "", child); }

        public static readonly string Separator = "/";
        public string Path => _path;
        public string AbsolutePath => System.IO.Path.GetFullPath(_path);
        public string CanonicalPath => AbsolutePath;
        public File AbsoluteFile => new File(AbsolutePath);
        public string Name => System.IO.Path.GetFileName(_path);
        public string Parent => System.IO.Path.GetDirectoryName(_path);
        public File ParentFile => Parent == null ? null : new File(Parent);
        public bool IsDirectory => Directory.Exists(_path);
        public bool IsFile => System.IO.File.Exists(_path);
        public bool Exists() => System.IO.File.Exists(_path) || Directory.Exists(_path);
        /// <summary>
        /// Creates missing parent directories too, unlike Java's mkdir, which fails when the parent
        /// does not exist.
        /// </summary>
        public bool Mkdir() { if (Exists()) return false; Directory.CreateDirectory(_path); return true; }
        public bool Mkdirs() { if (Exists()) return false; Directory.CreateDirectory(_path); return true; }
        public long Length() => System.IO.File.Exists(_path) ? new FileInfo(_path).Length : 0;
        public long LastModified() => System.IO.File.Exists(_path) ? (long)(System.IO.File.GetLastWriteTimeUtc(_path) - new DateTime(1970, 1, 1)).TotalMilliseconds : 0;
        public bool CanRead() => Exists();
        /// <summary>
        /// Always true in this stub, whereas Java checks the file's write permission.
        /// </summary>
        public bool CanWrite() => true;
        public bool CreateNewFile() { if (Exists()) return false; System.IO.File.WriteAllBytes(_path, new byte[0]); return true; }
        public bool Delete()
        {
            if (System.IO.File.Exists(_path)) { System.IO.File.Delete(_path); return true; }
            if (Directory.Exists(_path) && Directory.GetFileSystemEntries(_path).Length == 0) { Directory.Delete(_path); return true; }
            return false;
        }
        /// <summary>
        /// Only regular files are renamed; a directory gives false here, though Java can rename
        /// directories.
        /// </summary>
        public bool RenameTo(File dest) { if (!System.IO.File.Exists(_path)) return false; System.IO.File.Move(_path, dest._path); return true; }
        public File[] ListFiles() => Directory.Exists(_path) ? Array.ConvertAll(Directory.GetFileSystemEntries(_path), p => new File(p)) : null;
        public string[] List() => Directory.Exists(_path) ? Array.ConvertAll(Directory.GetFileSystemEntries(_path), System.IO.Path.GetFileName) : null;
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            var dir = directory?._path ?? System.IO.Path.GetTempPath();
            Directory.CreateDirectory(dir);
            var p = System.IO.Path.Combine(dir, prefix + DateTime.Now.Ticks + (suffix ?? ".tmp"));
            System.IO.File.WriteAllBytes(p, new byte[0]);
            return new File(p);
        }
        public static File CreateTempFile(string prefix, string suffix) => CreateTempFile(prefix, suffix, null);
        public Android.Net.Uri ToURI() => Android.Net.Uri.FromFile(this);
        public override string ToString() => _path;
        public override bool Equals(object obj) => obj is File f && f._path == _path;
        public override int GetHashCode() => _path.GetHashCode();
    }
}

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        readonly string _pattern;
        public SimpleDateFormat(string pattern) { _pattern = pattern; }
        /// <summary>
        /// The locale is ignored.
        /// </summary>
        public SimpleDateFormat(string pattern, Java.Util.Locale locale) { _pattern = pattern; }
        /// <summary>
        /// Only 'a', 'E' and 'u' are rewritten; every other letter keeps its .NET custom-format
        /// meaning, so Java letters with different .NET meanings format differently.
        /// </summary>
        static string Net(string p) => p.Replace("a", "tt").Replace("E", "ddd").Replace("u", "d");
        public string Format(Java.Util.Date date) => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(date.Time).ToLocalTime().ToString(Net(_pattern), CultureInfo.InvariantCulture);
        public Java.Util.Date Parse(string source) => new Java.Util.Date((long)(DateTime.ParseExact(source, Net(_pattern), CultureInfo.InvariantCulture).ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds);
    }

    public class DecimalFormat : Java.Lang.Object
    {
        readonly string _pattern;
        public DecimalFormat(string pattern) { _pattern = pattern; }
        public string Format(double number) => number.ToString(_pattern, CultureInfo.InvariantCulture);
        public string Format(long number) => number.ToString(_pattern, CultureInfo.InvariantCulture);
    }

    public class NumberFormat : Java.Lang.Object
    {
        public static NumberFormat Instance => new NumberFormat();
        /// <summary>
        /// The locale is ignored; output always uses invariant separators.
        /// </summary>
        public static NumberFormat GetInstance(Java.Util.Locale locale) => new NumberFormat();
        public string Format(double number) => number.ToString("#,##0.###", CultureInfo.InvariantCulture);
        public string Format(long number) => number.ToString("#,##0", CultureInfo.InvariantCulture);
    }
}

namespace Java.Nio
{
    public class ByteBuffer : Java.Lang.Object
    {
        readonly byte[] _b;
        int _pos;
        ByteBuffer(byte[] b) { _b = b; }
        public static ByteBuffer Allocate(int capacity) => new ByteBuffer(new byte[capacity]);
        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);
        public byte[] ToArray() => _b;
        public byte[] Array() => _b;
        /// <summary>
        /// Writing past capacity throws ArgumentException from Array.Copy here, unlike Java, which
        /// throws BufferOverflowException.
        /// </summary>
        public ByteBuffer Put(byte[] src) { System.Array.Copy(src, 0, _b, _pos, src.Length); _pos += src.Length; return this; }
        public ByteBuffer PutInt(int v) { var x = BitConverter.GetBytes(v); System.Array.Reverse(x); return Put(x); }
        public int Capacity() => _b.Length;
        public int Position() => _pos;
        public int Remaining() => _b.Length - _pos;
    }

    namespace Charset
    {
        public class Charset : Java.Lang.Object
        {
            readonly System.Text.Encoding _e;
            Charset(System.Text.Encoding e) { _e = e; }
            public static Charset ForName(string name) => new Charset(System.Text.Encoding.GetEncoding(name));
            public static Charset DefaultCharset() => new Charset(System.Text.Encoding.UTF8);
            public string Name() => _e.WebName;
        }
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly Uri _u;
        public URL(string spec) { _u = new Uri(spec); }
        public string Host => _u.Host;
        public int Port => _u.Port;
        public string Path => _u.AbsolutePath;
        public string Protocol => _u.Scheme;
        public override string ToString() => _u.ToString();
    }

    public class UnknownHostException : Java.IO.IOException
    {
        public UnknownHostException(string message) : base(message) { }
    }

    public class SocketTimeoutException : Java.IO.IOException
    {
        public SocketTimeoutException(string message) : base(message) { }
    }
}
