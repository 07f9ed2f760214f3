// Stand-in for the Android host: the Java.Lang types the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message, System.Exception inner = null) : base(message, inner) { }
        public virtual void PrintStackTrace() => Android.Util.Log.Write("Throwable", ToString());
        public virtual string LocalizedMessage => Message;
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message, System.Exception inner = null) : base(message, inner) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message, System.Exception inner = null) : base(message, inner) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }

    public class ClassCastException : RuntimeException
    {
        public ClassCastException(string message) : base(message) { }
    }

    public class InterruptedException : Exception
    {
        public InterruptedException() { }
        public InterruptedException(string message) : base(message) { }
    }

    /// <summary>Java's root object. A .NET value crossing into "Java" is wrapped in one of these.</summary>
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }
        /// <summary>
        /// The handle and ownership arguments are ignored in this stub; nothing is tied to a Java
        /// peer.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) { }

        /// <summary>
        /// Always IntPtr.Zero in this stub, unlike Xamarin, where Handle is the object's JNI
        /// reference.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public virtual void Dispose() { }
        protected virtual void Dispose(bool disposing) { }

        // Wrapped .NET value (a string, a number, an array ...), as Xamarin's marshalling does.
        internal object Wrapped;
        internal static Object Wrap(object value)
        {
            if (value == null) return null;
            if (value is Object o) return o;
            if (value is string s) return new String(s);
            return new Object { Wrapped = value };
        }
        internal static object Unwrap(Object o) => o == null ? null : o is String s ? s.ToString() : (o.Wrapped ?? o);

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Object { Wrapped = value };
        public static implicit operator Object(long value) => new Object { Wrapped = value };
        public static implicit operator Object(bool value) => new Object { Wrapped = value };
        public static implicit operator Object(double value) => new Object { Wrapped = value };
        public static implicit operator Object(float value) => new Object { Wrapped = value };
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => Convert.ToInt32(Unwrap(value));
        public static explicit operator long(Object value) => Convert.ToInt64(Unwrap(value));
        public static explicit operator bool(Object value) => Convert.ToBoolean(Unwrap(value));
        public static explicit operator double(Object value) => Convert.ToDouble(Unwrap(value));

        public static Object FromArray<T>(T[] value) => value == null ? null : new Object { Wrapped = value.Cast<object>().ToArray() };
        public T[] ToArray<T>()
        {
            if (Wrapped is System.Collections.IEnumerable e) return e.Cast<object>().Select(x => x is T t ? t : (T)(object)Wrap(x)).ToArray();
            return new T[0];
        }

        /// <summary>
        /// A new Class object is built on every call, and Class compares by reference, so two
        /// results for the same type are not Equal, unlike Java, where getClass returns one shared
        /// instance per class.
        /// </summary>
        public virtual Class Class => new Class(GetType());
        public override string ToString() => Wrapped != null ? Convert.ToString(Wrapped, System.Globalization.CultureInfo.InvariantCulture) : GetType().FullName;
        public override bool Equals(object obj) => Wrapped != null && obj is Object o ? Equals(Wrapped, o.Wrapped) : base.Equals(obj);
        public override int GetHashCode() => Wrapped != null ? Wrapped.GetHashCode() : base.GetHashCode();
        public virtual int HashCode() => GetHashCode();
        /// <summary>
        /// A plain `as` cast: an incompatible type gives null here, whereas Xamarin's JavaCast
        /// performs a runtime-checked conversion and throws instead.
        /// </summary>
        public T JavaCast<T>() where T : class, IJavaObject => this as T;
    }

    public sealed class Class : Object
    {
        internal readonly Type Type;
        internal Class(Type type) { Type = type; }
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public static Class FromType(Type type) => new Class(type);
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
        ICharSequence SubSequenceFormatted(int start, int end);
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _value;
        public String() { _value = ""; }
        public String(string value) { _value = value ?? ""; }
        public int Length() => _value.Length;
        public char CharAt(int index) => _value[index];
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(_value.Substring(start, end - start));
        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _value.GetEnumerator();
        public override string ToString() => _value;
        public override bool Equals(object obj) => obj is String s ? s._value == _value : obj is string t && t == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action _action;
        public Runnable(Action handler) { _action = handler; }
        public void Run() => _action?.Invoke();
    }

    public class Thread : Object
    {
        readonly System.Threading.Thread _thread;
        /// <summary>
        /// Threads are made background threads, so the process does not wait for them at exit,
        /// unlike Java's default non-daemon threads.
        /// </summary>
        public Thread(Action runnable) { _thread = new System.Threading.Thread(() => runnable()) { IsBackground = true }; }
        public Thread(IRunnable runnable) { _thread = new System.Threading.Thread(runnable.Run) { IsBackground = true }; }
        public void Start() => _thread.Start();
        /// <summary>
        /// Does nothing in this stub, unlike Java, which sets the interrupted flag and wakes a
        /// sleeping or waiting thread with InterruptedException.
        /// </summary>
        public void Interrupt() { }
        public bool IsAlive => _thread.IsAlive;
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
        /// <summary>
        /// Returns null in this stub, unlike Java, which returns the calling thread's Thread
        /// object.
        /// </summary>
        public static Thread CurrentThread() => null;
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        public static void Exit(int status) => Android.Host.Host.Exit(status);
        public static void Gc() => GC.Collect();
    }

    public sealed class Integer : Object
    {
        public Integer(int value) { Wrapped = value; }
        public int IntValue() => (int)Wrapped;
        public static int ParseInt(string s) => int.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        public static Integer ValueOf(int value) => new Integer(value);
    }

    public sealed class Boolean : Object
    {
        public Boolean(bool value) { Wrapped = value; }
        public bool BooleanValue() => (bool)Wrapped;
    }

    public sealed class Long : Object
    {
        public Long(long value) { Wrapped = value; }
        public long LongValue() => (long)Wrapped;
    }

    public sealed class Double : Object
    {
        public Double(double value) { Wrapped = value; }
        public double DoubleValue() => (double)Wrapped;
    }
}

namespace Java.Lang.Ref
{
    public class WeakReference : Java.Lang.Object
    {
        readonly System.WeakReference _ref;
        public WeakReference(Java.Lang.Object referent) { _ref = new System.WeakReference(referent); }
        public Java.Lang.Object Get() => _ref.Target as Java.Lang.Object;
    }
}
