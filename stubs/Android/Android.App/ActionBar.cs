// Stand-in for the Android host: Android.App.ActionBar (its title is the activity's title on the screen).
using System;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.App
{
    [Flags]
    public enum ActionBarDisplayOptions { UseLogo = 1, ShowHome = 2, HomeAsUp = 4, ShowTitle = 8, ShowCustom = 16 }
    public enum ActionBarNavigationMode { Standard = 0, List = 1, Tabs = 2 }

    public class ActionBar : Java.Lang.Object
    {
        readonly Activity _activity;
        internal ActionBar(Activity activity) { _activity = activity; }
        protected ActionBar() { }

        public virtual string Title { get => _activity?.Title; set { if (_activity != null) _activity.Title = value; } }
        public string Subtitle { get; set; }
        public bool IsShowing { get; private set; } = true;
        public View CustomView { get; private set; }
        public ActionBarDisplayOptions DisplayOptions { get; set; }
        public ActionBarNavigationMode NavigationMode { get; set; }
        public float Elevation { get; set; }
        /// <summary>
        /// A fixed 56 in this stub; Android gives the bar's current height in pixels.
        /// </summary>
        public int Height => 56;
        public void SetTitle(int resId) => Title = _activity?.GetString(resId);
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
        /// <summary>
        /// These six setters are empty in this stub and leave DisplayOptions unchanged; on Android
        /// they change the bar's display options or its home button.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool b) { }
        public void SetHomeButtonEnabled(bool b) { }
        public void SetDisplayShowHomeEnabled(bool b) { }
        public void SetDisplayShowTitleEnabled(bool b) { }
        public void SetDisplayShowCustomEnabled(bool b) { }
        public void SetDisplayUseLogoEnabled(bool b) { }
        public void SetCustomView(View view) => CustomView = view;
        public void SetCustomView(int resId) => CustomView = LayoutInflater.From(_activity).Inflate(resId, null);
        public void SetCustomView(View view, ViewGroup.LayoutParams p) => CustomView = view;
        public void SetIcon(int resId) { }
        public void SetIcon(Drawable icon) { }
        public void SetLogo(int resId) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetHomeAsUpIndicator(Drawable d) { }
        public void SetBackgroundDrawable(Drawable d) { }
        public void SetDisplayOptions(ActionBarDisplayOptions options) => DisplayOptions = options;
    }
}
