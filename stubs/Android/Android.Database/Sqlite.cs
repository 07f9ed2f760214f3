// Stand-in for the Android host: Android.Database and Android.Database.Sqlite over Mono.Data.Sqlite,
// so the app's SQL runs against a real SQLite file.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Mono.Data.Sqlite;

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        int ColumnCount { get; }
        int Position { get; }
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        bool IsAfterLast { get; }
        int GetColumnIndex(string columnName);
        string GetColumnName(int columnIndex);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        short GetShort(int columnIndex);
        long GetLong(int columnIndex);
        double GetDouble(int columnIndex);
        float GetFloat(int columnIndex);
        byte[] GetBlob(int columnIndex);
        bool IsNull(int columnIndex);
        void Close();
    }

    /// <summary>A cursor over rows read whole from a query, as Android's windowed cursor shows them.</summary>
    public class MemoryCursor : ICursor
    {
        readonly string[] _names;
        readonly List<object[]> _rows;
        int _pos = -1;

        public MemoryCursor(string[] names, List<object[]> rows) { _names = names; _rows = rows; }
        public int Count => _rows.Count;
        public int ColumnCount => _names.Length;
        public int Position => _pos;
        public bool IsAfterLast => _pos >= _rows.Count;
        public bool MoveToFirst() { _pos = 0; return _rows.Count > 0; }
        public bool MoveToNext() { if (_pos < _rows.Count) _pos++; return _pos < _rows.Count; }
        public bool MoveToPosition(int position) { _pos = position; return _pos >= 0 && _pos < _rows.Count; }
        public int GetColumnIndex(string columnName) => Array.FindIndex(_names, n => string.Equals(n, columnName, StringComparison.OrdinalIgnoreCase));
        public string GetColumnName(int columnIndex) => _names[columnIndex];
        object Value(int i)
        {
            if (_pos < 0 || _pos >= _rows.Count) throw new Java.Lang.IllegalStateException("Cursor index out of bounds: " + _pos);
            var v = _rows[_pos][i];
            return v is DBNull ? null : v;
        }
        public string GetString(int columnIndex)
        {
            var v = Value(columnIndex);
            if (v == null) return null;
            if (v is double d) return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (v is byte[] b) return System.Text.Encoding.UTF8.GetString(b);
            return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        // SQLite's own conversion: text that is no number reads as 0.
        double Number(int i)
        {
            var v = Value(i);
            if (v == null) return 0;
            if (v is string s)
            {
                double.TryParse(s.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var r);
                if (r == 0 && s.Trim().Length > 0 && char.IsDigit(s.Trim()[0]))
                {
                    var digits = new string(s.Trim().TakeWhile(ch => char.IsDigit(ch) || ch == '.' || ch == '-').ToArray());
                    double.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r);
                }
                return r;
            }
            if (v is bool bo) return bo ? 1 : 0;
            return Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        public int GetInt(int columnIndex) => (int)(long)Number(columnIndex);
        public short GetShort(int columnIndex) => (short)(long)Number(columnIndex);
        public long GetLong(int columnIndex) => (long)Number(columnIndex);
        public double GetDouble(int columnIndex) => Number(columnIndex);
        public float GetFloat(int columnIndex) => (float)Number(columnIndex);
        public byte[] GetBlob(int columnIndex) => Value(columnIndex) as byte[];
        public bool IsNull(int columnIndex) => Value(columnIndex) == null;
        public void Close() { }
        public void Dispose() { }
    }

    public class SQLException : Java.Lang.RuntimeException
    {
        public SQLException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace Android.Database.Sqlite
{
    [Flags]
    public enum DatabaseOpenFlags { OpenReadwrite = 0, OpenReadonly = 1, CreateIfNecessary = 0x10000000 }

    public enum Conflict { None = 0, Rollback = 1, Abort = 2, Fail = 3, Ignore = 4, Replace = 5 }

    public class SQLiteException : SQLException
    {
        public SQLiteException(string message, Exception inner = null) : base(message, inner) { }
    }

    public interface ICursorFactory { }

    /// <summary>One connection to a SQLite file, used from any thread as Android's is.</summary>
    public class SQLiteDatabase : IDisposable
    {
        readonly SqliteConnection _con;
        readonly object _lock = new object();
        SqliteTransaction _tx;
        bool _txOk;

        SQLiteDatabase(string path)
        {
            _con = new SqliteConnection("Data Source=" + path + ";Version=3;");
            _con.Open();
        }

        public static SQLiteDatabase OpenOrCreateDatabase(string path, ICursorFactory factory) => Open(path);

        public static SQLiteDatabase OpenDatabase(string path, ICursorFactory factory, DatabaseOpenFlags flags)
        {
            if ((flags & DatabaseOpenFlags.CreateIfNecessary) == 0 && !System.IO.File.Exists(path))
                throw new SQLiteException("unable to open database file: " + path);
            return Open(path);
        }

        static SQLiteDatabase Open(string path)
        {
            try { return new SQLiteDatabase(path); }
            catch (SqliteException e) { throw new SQLiteException(e.Message, e); }
        }

        internal SqliteCommand Command(string sql, IEnumerable<object> args)
        {
            var cmd = _con.CreateCommand();
            cmd.CommandText = sql;
            cmd.Transaction = _tx;
            if (args != null)
                foreach (var a in args)
                    cmd.Parameters.Add(new SqliteParameter { Value = a ?? DBNull.Value });
            return cmd;
        }

        internal T Run<T>(Func<T> f)
        {
            lock (_lock)
            {
                try { return f(); }
                catch (SqliteException e) { throw new SQLiteException(e.Message, e); }
            }
        }

        public void ExecSQL(string sql) => ExecSQL(sql, null);

        public void ExecSQL(string sql, object[] bindArgs) => Run(() => { using (var c = Command(sql, bindArgs)) c.ExecuteNonQuery(); return 0; });

        public ICursor RawQuery(string sql, string[] selectionArgs) => Run<ICursor>(() =>
        {
            using (var c = Command(sql, selectionArgs))
            using (var r = c.ExecuteReader())
            {
                var names = Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToArray();
                var rows = new List<object[]>();
                while (r.Read())
                {
                    var row = new object[r.FieldCount];
                    r.GetValues(row);
                    rows.Add(row);
                }
                return new MemoryCursor(names, rows);
            }
        });

        public long Insert(string table, string nullColumnHack, ContentValues values) => InsertWithOnConflict(table, nullColumnHack, values, Conflict.None);

        /// <summary>Returns the new rowid, or -1 when the row breaks a constraint, as Android does.</summary>
        public long InsertWithOnConflict(string table, string nullColumnHack, ContentValues values, Conflict conflict)
        {
            var keys = values.Keys.ToList();
            var verb = conflict == Conflict.None ? "INSERT" : "INSERT OR " + conflict.ToString().ToUpperInvariant();
            var sql = verb + " INTO " + table + " (" + string.Join(",", keys) + ") VALUES (" + string.Join(",", keys.Select(k => "?")) + ")";
            try
            {
                return Run(() =>
                {
                    using (var c = Command(sql, keys.Select(k => values.Get(k))))
                        c.ExecuteNonQuery();
                    using (var c = Command("SELECT last_insert_rowid()", null))
                        return Convert.ToInt64(c.ExecuteScalar());
                });
            }
            catch (SQLiteException) { return -1; }
        }

        public SQLiteStatement CompileStatement(string sql) => new SQLiteStatement(this, sql);

        public void BeginTransaction()
        {
            System.Threading.Monitor.Enter(_lock);
            _tx = _con.BeginTransaction();
            _txOk = false;
        }

        public void SetTransactionSuccessful() => _txOk = true;

        public void EndTransaction()
        {
            try
            {
                if (_txOk) _tx.Commit(); else _tx.Rollback();
            }
            finally
            {
                _tx = null;
                System.Threading.Monitor.Exit(_lock);
            }
        }

        public void Close() => _con.Close();
        public void Dispose() => Close();
    }

    public class SQLiteStatement
    {
        readonly SQLiteDatabase _db;
        readonly string _sql;
        readonly Dictionary<int, object> _args = new Dictionary<int, object>();

        internal SQLiteStatement(SQLiteDatabase db, string sql) { _db = db; _sql = sql; }

        public void ClearBindings() => _args.Clear();
        public void BindLong(int index, long value) => _args[index] = value;
        public void BindDouble(int index, double value) => _args[index] = value;
        public void BindString(int index, string value)
        {
            if (value == null) throw new Java.Lang.IllegalArgumentException("the bind value at index " + index + " is null");
            _args[index] = value;
        }
        public void BindNull(int index) => _args[index] = null;

        object[] Args() => Enumerable.Range(1, _args.Count == 0 ? 0 : _args.Keys.Max()).Select(i => _args.TryGetValue(i, out var v) ? v : null).ToArray();

        public long ExecuteInsert() => _db.Run(() =>
        {
            using (var c = _db.Command(_sql, Args()))
                c.ExecuteNonQuery();
            using (var c = _db.Command("SELECT last_insert_rowid()", null))
                return Convert.ToInt64(c.ExecuteScalar());
        });

        public int ExecuteUpdateDelete() => _db.Run(() => { using (var c = _db.Command(_sql, Args())) return c.ExecuteNonQuery(); });
    }
}
