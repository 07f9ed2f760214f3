// Stand-in for the Android host: Android.Runtime (Java interop attributes and helpers).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }
    }

    public static class Extensions
    {
        /// <summary>
        /// A plain C# cast with as, so an object not of type T gives null; Xamarin.Android's
        /// JavaCast throws InvalidCastException for an incompatible Java object.
        /// </summary>
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => instance as T;
    }

    public class JavaList : Java.Lang.Object, IList
    {
        /// <summary>
        /// Items live only in this managed ArrayList, while Xamarin.Android's JavaList keeps them
        /// in a java.util.ArrayList on the Java side.
        /// </summary>
        readonly ArrayList _items = new ArrayList();
        public JavaList() { }
        public JavaList(IEnumerable items) { foreach (var i in items) _items.Add(i); }
        public object this[int index] { get => _items[index]; set => _items[index] = value; }
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public int Count => _items.Count;
        public object SyncRoot => _items.SyncRoot;
        public bool IsSynchronized => false;
        public int Add(object value) => _items.Add(value);
        public void Clear() => _items.Clear();
        public bool Contains(object value) => _items.Contains(value);
        public void CopyTo(Array array, int index) => _items.CopyTo(array, index);
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
        public int IndexOf(object value) => _items.IndexOf(value);
        public void Insert(int index, object value) => _items.Insert(index, value);
        public void Remove(object value) => _items.Remove(value);
        public void RemoveAt(int index) => _items.RemoveAt(index);
    }

    public class JavaList<T> : JavaList, IList<T>
    {
        public JavaList() { }
        public JavaList(IEnumerable<T> items) : base(items) { }
        public new T this[int index] { get => (T)base[index]; set => base[index] = value; }
        public void Add(T item) => base.Add(item);
        public bool Contains(T item) => base.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) { for (int i = 0; i < Count; i++) array[arrayIndex + i] = this[i]; }
        public int IndexOf(T item) => base.IndexOf(item);
        public void Insert(int index, T item) => base.Insert(index, item);
        public bool Remove(T item) { var i = IndexOf(item); if (i < 0) return false; RemoveAt(i); return true; }
        public new IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
    }
}
