using Android.OS;
using Android.Text;
using Android.Views;
using IXRIVAN.Info;

namespace IXRIVAN.Fragments.Settings
{
    /// <summary>
    /// Settings page for the three step sizes used to raise or lower invoice quantities, each
    /// stored as an int.
    /// </summary>
    class SettingsFactorFragment : Android.Support.V4.App.Fragment
    {
        //برای دسترسی به آبجکت های محتوا نوع سفارشی المان ها به صورت سراسری قرار داده میشوند
        //Custom types of needed content objects are declared gobal to be accessible from all methods
        private ViewAux.PersianEditText incDecFirst;
        private ViewAux.PersianEditText incDecSecond;
        private ViewAux.PersianEditText incDecThird;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // زمانی که فرگمنت بسازن و نمایش بدن این قسمت فراخوانی می شود
            //when fragment view is building to be shown. This method is called.

            View view = inflater.Inflate(Resource.Layout.SettingsFactor, container, false);

            //مقداردهی اولیه
            //initialize
            Initialize(view);

            //ایجاد رویداد ها و درج محتوا
            //Populate events and content
            Populate();

            //view اعلام نمایش فرگمنت با ارسال
            //report it be shown by view
            return view;
        }

        public static SettingsFactorFragment NewInstance()
        {
            return new SettingsFactorFragment();
        }

        private void Initialize(View view)
        {
            incDecFirst = view.FindViewById<ViewAux.PersianEditText>(Resource.Id.incDecFirst);
            incDecSecond = view.FindViewById<ViewAux.PersianEditText>(Resource.Id.incDecSecond);
            incDecThird = view.FindViewById<ViewAux.PersianEditText>(Resource.Id.incDecThird);
        }

        private void Populate()
        {
            // Get app shared preferences
            var prefs = Activity.GetSharedPreferences("ixrivan.ixrivan", Android.Content.FileCreationMode.Private);
            // With nothing stored, the steps default to 5, 10 and 50.
            incDecFirst.Text = prefs.GetInt("factorIncDecFirst", 5).ToString();
            incDecSecond.Text = prefs.GetInt("factorIncDecSecond", 10).ToString();
            incDecThird.Text = prefs.GetInt("factorIncDecThird", 50).ToString();
            // Handlers are attached after the texts are filled in, so loading the stored values
            // does not save them again.
            incDecFirst.TextChanged += IncDec_TextChanged;
            incDecSecond.TextChanged += IncDec_TextChanged;
            incDecThird.TextChanged += IncDec_TextChanged;
        }

        // save new value when change occur
        private void IncDec_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Try to cast value to int32 if failed returns
            int value;
            // Text that is empty or not a whole number, such as a half-typed "-" or a number above
            // int.MaxValue, is ignored, so the last valid value stays stored; "12" stores 12.
            if (!int.TryParse(e.Text.ToString(), out value)) return;

            ViewAux.PersianEditText send = sender as ViewAux.PersianEditText;

            // gaining access to shared preferences for editing its data sources and saving the changes
            var prefs = Activity.GetSharedPreferences("ixrivan.ixrivan", Android.Content.FileCreationMode.Private).Edit();

            // Each keystroke that leaves a valid number is committed at once; typing "25" commits
            // 2 and then 25.
            if (send == incDecFirst) prefs.PutInt("factorIncDecFirst", value).Commit();

            else if (send == incDecSecond) prefs.PutInt("factorIncDecSecond", value).Commit();

            else if (send == incDecThird) prefs.PutInt("factorIncDecThird", value).Commit();
        }
    }
}
