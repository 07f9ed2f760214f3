// Stand-in for the Android host: Android.Text (watchers, editables, input types, Html, TextUtils).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    public interface IEditable : ICharSequence
    {
        IEditable Append(ICharSequence text);
        void Clear();
    }

    public interface ISpanned : ICharSequence { }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public interface IInputFilter : IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int beforeCount, int afterCount)
        { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    /// <summary>The editable text of a TextView: changes through it go back to the view.</summary>
    public sealed class HostEditable : Java.Lang.Object, IEditable, ISpanned
    {
        readonly Func<string> _get;
        readonly Action<string> _set;
        internal HostEditable(Func<string> get, Action<string> set) { _get = get; _set = set; }
        public int Length() => _get().Length;
        public char CharAt(int index) => _get()[index];
        public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(_get().Substring(start, end - start));
        public IEnumerator<char> GetEnumerator() => _get().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _get().GetEnumerator();
        public IEditable Append(ICharSequence text) { _set(_get() + text); return this; }
        public IEditable Append(string text) { _set(_get() + text); return this; }
        public void Clear() => _set("");
        public void Replace(int st, int en, string text) { var s = _get(); _set(s.Substring(0, st) + text + s.Substring(en)); }
        public override string ToString() => _get();
    }

    sealed class SpannedString : Java.Lang.Object, ISpanned
    {
        readonly string _s;
        internal SpannedString(string s) { _s = s; }
        public int Length() => _s.Length;
        public char CharAt(int index) => _s[index];
        public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(_s.Substring(start, end - start));
        public IEnumerator<char> GetEnumerator() => _s.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _s.GetEnumerator();
        public override string ToString() => _s;
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationPassword = 16,
        TextVariationPassword = 128, TextVariationVisiblePassword = 144, TextVariationEmailAddress = 32,
        TextVariationPersonName = 96, TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288, TextFlagCapWords = 8192,
        DatetimeVariationDate = 16,
    }

    public enum TextUtilsTruncateAt { Start = 0, Middle = 1, End = 2, Marquee = 3 }

    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public static class Html
    {
        /// <summary>
        /// Android's Html.fromHtml keeps styling as spans and turns block tags such as p into line
        /// breaks; here every tag is dropped and only br becomes a newline before entities are
        /// decoded, and FromHtmlOptions are ignored.
        /// </summary>
        static string Strip(string html)
        {
            var s = Regex.Replace(html ?? "", "<br\\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, "<[^>]*>", "");
            return System.Net.WebUtility.HtmlDecode(s);
        }
        public static ISpanned FromHtml(string source) => new SpannedString(Strip(source));
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => new SpannedString(Strip(source));
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(ICharSequence str) => str == null || str.Length() == 0;
        public static string Join(string delimiter, IEnumerable<object> tokens) => string.Join(delimiter, tokens);
        /// <summary>
        /// Only ASCII 0-9 count, and null gives true; Android's isDigitsOnly accepts any Unicode
        /// digit and throws on null.
        /// </summary>
        public static bool IsDigitsOnly(string str) => Regex.IsMatch(str ?? "", "^[0-9]*$");
    }

    namespace Method
    {
        public class PasswordTransformationMethod : Java.Lang.Object
        {
            public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
        }
        public class HideReturnsTransformationMethod : Java.Lang.Object
        {
            public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod();
        }
        public class ScrollingMovementMethod : Java.Lang.Object { }
        public class DigitsKeyListener : Java.Lang.Object
        {
            /// <summary>
            /// The accepted characters are ignored and the listener filters nothing, while
            /// Android's accepts only the given characters.
            /// </summary>
            public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener();
        }
    }
}
