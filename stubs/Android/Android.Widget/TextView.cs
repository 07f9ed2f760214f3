// Stand-in for the Android host: Android.Widget TextView, EditText, Button and the compound buttons.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public interface IOnEditorActionListener : IJavaObject { bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e); }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        string _text = "";
        readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text
        {
            get => _text;
            set => SetHostText(value ?? "");
        }

        public ICharSequence TextFormatted
        {
            get => new HostEditable(() => _text, SetHostText);
            set => SetHostText(value?.ToString() ?? "");
        }

        public IEditable EditableText => new HostEditable(() => _text, SetHostText);

        /// <summary>Sets the text and tells the watchers, as Android does on every change.</summary>
        internal void SetHostText(string value)
        {
            var old = _text;
            var seq = new Java.Lang.String(old);
            var beforeArgs = new TextChangedEventArgs(seq, 0, old.Length, value.Length);
            foreach (var w in _watchers.ToArray()) w.BeforeTextChanged(seq, 0, old.Length, value.Length);
            BeforeTextChanged?.Invoke(this, beforeArgs);
            _text = value;
            OnHostTextSet();
            var now = new Java.Lang.String(value);
            foreach (var w in _watchers.ToArray()) w.OnTextChanged(now, 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(now, 0, old.Length, value.Length));
            var editable = EditableText;
            foreach (var w in _watchers.ToArray()) w.AfterTextChanged(editable);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        internal virtual void OnHostTextSet() { }

        public void SetText(string text, BufferType type) => Text = text;
        public void SetText(ICharSequence text, BufferType type) => Text = text?.ToString();
        public void SetText(int resid) => Text = Context.Resources.GetString(resid);
        public void SetText(int resid, BufferType type) => SetText(resid);
        public void SetText(char[] text, int start, int len) => Text = new string(text, start, len);
        /// <summary>
        /// Append replaces the whole text, so watchers see a change from 0 over the old length;
        /// Android appends to the editable text and reports an insertion at the old end.
        /// </summary>
        public void Append(string text) => Text = _text + text;
        public void Append(ICharSequence text) => Text = _text + text;
        public int Length() => _text.Length;

        public string Hint { get; set; }
        public ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public void SetHint(int resid) => Hint = Context.Resources.GetString(resid);
        public string Error { get; set; }
        public ICharSequence ErrorFormatted { get => Error == null ? null : new Java.Lang.String(Error); set => Error = value?.ToString(); }
        public void SetError(string error, Drawable icon) => Error = error;

        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);
        /// <summary>
        /// Each call adds one more handler, so earlier listeners keep firing; Android's setter
        /// replaces the previous listener.
        /// </summary>
        public void SetOnEditorActionListener(IOnEditorActionListener l) => EditorAction += (s, e) => e.Handled = l.OnEditorAction(this, e.ActionId, e.Event);
        internal bool HostEditorAction(Android.Views.InputMethods.ImeAction action)
        {
            if (EditorAction == null) return false;
            var e = new EditorActionEventArgs(false, action, null);
            EditorAction(this, e);
            return e.Handled;
        }

        // Appearance is recorded, not drawn.
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }
        public float TextSize { get; set; } = 14;
        public int CurrentTextColor { get; private set; } = unchecked((int)0xff000000);
        public Android.Content.Res.ColorStateList TextColors => Android.Content.Res.ColorStateList.ValueOf(new Color(CurrentTextColor));
        public PaintFlags PaintFlags { get; set; }
        public TextUtilsTruncateAt Ellipsize { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        /// <summary>
        /// Counts newline-separated pieces and ignores wrapping, so empty text gives 1; Android
        /// counts laid-out lines and gives 0 before layout.
        /// </summary>
        public int LineCount => _text.Split('\n').Length;
        public bool Editable => this is EditText;
        public Java.Lang.Object TransformationMethod { get; set; }
        public Java.Lang.Object KeyListener { get; set; }
        public Java.Lang.Object MovementMethod { get; set; }
        public bool Focused => IsFocused;
        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => CurrentTextColor = colors.DefaultColor;
        public void SetHintTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetSingleLine() => MaxLines = 1;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        /// <summary>
        /// This and the following setters have empty bodies: lines, ems, caps, text appearance,
        /// spacing, shadow, compound drawables, input filters, sizes and cursor settings take no
        /// effect, while Android applies each.
        /// </summary>
        public void SetLines(int lines) { }
        public void SetMinLines(int lines) { }
        public void SetMaxEms(int ems) { }
        public void SetEms(int ems) { }
        public void SetAllCaps(bool allCaps) { }
        public void SetTextAppearance(int resId) { }
        public void SetTextAppearance(Context c, int resId) { }
        public void SetLineSpacing(float add, float mult) { }
        public void SetShadowLayer(float radius, float dx, float dy, Color color) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetFilters(IInputFilter[] filters) { }
        public void SetRawInputType(InputTypes type) => InputType = type;
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetWidth(int pixels) { }
        public void SetHeight(int pixels) { }
        public void SetMinWidth(int pixels) { }
        public void SetMaxWidth(int pixels) { }
        public void SetCursorVisible(bool visible) { }
        public void SetTextIsSelectable(bool selectable) { }
        public void SetImeActionLabel(ICharSequence label, Android.Views.InputMethods.ImeAction actionId) { }

        internal override void ApplyLayoutAttributes(LayoutAttributes a)
        {
            base.ApplyLayoutAttributes(a);
            var t = a.Text("text");
            if (t != null) _text = t;
            var h = a.Text("hint");
            if (h != null) Hint = h;
            var it = a.Get("inputType");
            if (it != null)
            {
                // Only number, Decimal, phone and Password are recognised; any other inputType
                // flag, such as an email variation, leaves the class as text, whereas Android maps
                // each flag.
                if (it.Contains("number") || it.Contains("Decimal")) InputType = InputTypes.ClassNumber;
                if (it.Contains("phone")) InputType = InputTypes.ClassPhone;
                if (it.Contains("Password")) InputType |= InputTypes.TextVariationPassword;
            }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        /// <summary>
        /// Clamps an index beyond the text to its end, where Android throws
        /// IndexOutOfBoundsException; the two-argument overload and ExtendSelection store any
        /// values as given, where Android also throws.
        /// </summary>
        public void SetSelection(int index) { SelectionStart = SelectionEnd = System.Math.Min(index, Length()); }
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = Length(); }
        public void ExtendSelection(int index) => SelectionEnd = index;
        /// <summary>
        /// Each text set moves the cursor to the end; Android's EditText leaves it at the start
        /// after SetText.
        /// </summary>
        internal override void OnHostTextSet() { SelectionStart = SelectionEnd = Length(); }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public interface ICheckable : IJavaObject
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public abstract class CompoundButton : Button, ICheckable
    {
        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        bool _checked;
        IOnCheckedChangeListener _listener;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => _listener = l;

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                OnHostCheckedChanged();
                _listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        internal virtual void OnHostCheckedChanged() { }
        public virtual void Toggle() => Checked = !Checked;
        internal override void OnHostClick() => Toggle();
        public void SetButtonDrawable(Drawable d) { }
        public void SetButtonDrawable(int resId) { }
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }

        internal override void ApplyLayoutAttributes(LayoutAttributes a)
        {
            base.ApplyLayoutAttributes(a);
            if (a.Get("checked") == "true") _checked = true;
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // A radio button is not unchecked by a click; its group unchecks the others.
        public override void Toggle() { if (!Checked) Checked = true; }
        internal override void OnHostCheckedChanged() { if (Checked && Parent is RadioGroup g) g.HostChecked(this); }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Checked { get; set; }
        public void Toggle() => Checked = !Checked;
    }

    public class RadioGroup : LinearLayout
    {
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }

        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public int CheckedRadioButtonId { get; private set; } = -1;

        internal void HostChecked(RadioButton b)
        {
            foreach (var c in Children) if (c != b && c is RadioButton r && r.Checked) r.Checked = false;
            CheckedRadioButtonId = b.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(b.Id));
        }

        public void Check(int id) { if (FindViewById(id) is RadioButton b) b.Checked = true; }
        /// <summary>
        /// Clears without raising CheckedChange; Android's ClearCheck reports the change with id
        /// -1.
        /// </summary>
        public void ClearCheck() { foreach (var c in Children) if (c is RadioButton r) r.Checked = false; CheckedRadioButtonId = -1; }
    }
}
