/*
 * Shows a searchable list of accounts of one HesabTypes kind in a RecyclerView. OnCreate reads the
 * kind and a select-mode flag from the launching Intent, then List_Hesab builds a HesabListAdapter
 * from ClsHesabTree.GetAll for that kind. The options menu is created after OnCreate, and only
 * then does SetFromTitle set the title and the SearchView get wired to refilter the adapter on
 * each keystroke. OnDestroy unhooks that handler, and setup errors are logged and reported to
 * Firebase rather than rethrown.
 */
using System;

using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Adapters;
using IXRIVAN.DAL;
using IXRIVAN.Parameters;
using IXRIVAN.ViewAux;
using static Android.Views.View;
using Android.Views.InputMethods;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace IXRIVAN.Activities
{
    [Activity(Label = "لیست حسابها", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "ixrivan.ixrivan.ixrivan.MainActivity")]
    public class HesabListActivity : AppCompatActivity
    {
        // __Onscreen Controlls

        private HesabTypes _Type;
        /// <summary>
        /// Holds the HesabListAdapter set in List_Hesab; the search handler reads the adapter back
        /// from here.
        /// </summary>
        private RecyclerView _hesabRecycler;
        /// <summary>
        /// Passed on to the adapter; false unless the Intent carries a "SelectMode" string that
        /// parses as true.
        /// </summary>
        private bool _SelectMode;
        private Toolbar toolbar;
        /// <summary>
        /// Set in OnCreateOptionsMenu, so it stays null if the menu is never created; OnDestroy
        /// checks for that.
        /// </summary>
        private SearchView search;

        #region Events
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.HesabList);

                toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

                SetSupportActionBar(toolbar);
                SetupToolbar();

                _hesabRecycler = FindViewById<RecyclerView>(Resource.Id.hesabRecyclerList);

                // A missing extra gives 0, which is cast to HesabTypes; SetFromTitle's default
                // branch covers values outside its listed cases.
                _Type = (HesabTypes)Intent.GetIntExtra("HesabType", 0);

                // Parameter2String gets "false" as its second argument, and its result is tested
                // for empty below before parsing.
                var _SelectModeTemp = ParametersManagment.Parameter2String(Intent.GetStringExtra("SelectMode"), "false");

                if(_SelectModeTemp == "")
                {
                    _SelectMode = false;
                }
                else
                {
                    // bool.TryParse leaves _SelectMode false when the text is neither "true" nor
                    // "false" in any letter case, so "yes" gives false.
                    bool.TryParse(_SelectModeTemp, out _SelectMode);
                }
             

                List_Hesab();
            }
            catch (Exception ex)
            {
                // Setup failures are logged and reported only; the user sees no message here,
                // unlike the toast in List_Hesab.
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

        private void SetupToolbar()
        {
            
                // The up arrow leads to the parent activity named in the MetaData attribute.
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowTitleEnabled(false);
          
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.filter, menu);

            // The item is looked up through the toolbar's menu, which holds the inflated items
            // because the toolbar was installed as the support action bar in OnCreate.
            var item = toolbar.Menu.FindItem(Resource.Id.action_filter);
            search = item.ActionView.JavaCast<SearchView>();
            // This subscription is the one OnDestroy removes.
            search.QueryTextChange += SearchTextChanged;

            search.QueryHint = "جستجو";

            // The title is set only after the menu is inflated, and it relies on _Type, which
            // OnCreate has already read.
            SetFromTitle();

            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnDestroy()
        {
            // Removing the handler stops the SearchView from calling into this activity after it
            // is destroyed.
            if (search != null)
                search.QueryTextChange -= SearchTextChanged;

            base.OnDestroy();
        }
        #endregion

        #region Functions

        /// <summary>
        /// Each keystroke refilters the current adapter, if one was set; this throws if the adapter
        /// is another type.
        /// </summary>
        private void SearchTextChanged(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            ((HesabListAdapter)_hesabRecycler.GetAdapter())?.Filter.InvokeFilter(e.NewText);
        }

        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        private void List_Hesab()
        {
            try
            {
                _hesabRecycler.SetItemAnimator(new Android.Support.V7.Widget.DefaultItemAnimator());
                _hesabRecycler.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this));

                // The adapter gets the full list for _Type, so searching filters inside the
                // adapter rather than reloading from ClsHesabTree.
                _hesabRecycler.SetAdapter(new HesabListAdapter(this, ClsHesabTree.GetAll(_Type), _Type, _hesabRecycler, _SelectMode));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
                // Unlike OnCreate, a load failure here also shows a long toast with the exception
                // message.
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات لیست حسابها : " + ex.Message, ToastLength.Long).Show();
            }

        }

        private void SetFromTitle()
        {
            try
            {
                // Each case writes the same string to both the Window title and the toolbar title.
                switch (_Type)
                {
                    case HesabTypes.All:
                        Window.SetTitle("لیست کلیه حسابها");
                        toolbar.Title = "لیست کلیه حسابها";
                        break;
                    case HesabTypes.Customers:
                        Window.SetTitle("لیست حسابهای اشخاص");
                        toolbar.Title = "لیست حسابهای اشخاص";
                        break;
                    case HesabTypes.Hazine:
                        Window.SetTitle("لیست هزینه ها");
                        toolbar.Title = "لیست هزینه ها";
                        break;
                    case HesabTypes.Bardasht:
                        Window.SetTitle("لیست برداشت ها");
                        toolbar.Title = "لیست برداشت ها";
                        break;
                    case HesabTypes.Sandogh:
                        Window.SetTitle("لیست صندوق ها");
                        toolbar.Title = "لیست صندوق ها";
                        break;
                    case HesabTypes.Bank:
                        Window.SetTitle("لیست بانک ها");
                        toolbar.Title = "لیست بانک ها";
                        break;
                    case HesabTypes.Hesab:
                        Window.SetTitle("لیست حسابها");
                        toolbar.Title = "لیست حسابها";
                        break;
                    // Any value not listed, such as an unknown int from the Intent, falls back to
                    // the All title.
                    default:
                        Window.SetTitle("لیست کلیه حسابها");
                        toolbar.Title = "لیست کلیه حسابها";
                        break;
                }

                // The exact-type check skips TextView subclasses; each child whose type is exactly
                // TextView gets Typeface.Default.
                for (int i = 0; i < toolbar.ChildCount; i++)
                {
                    if (toolbar.GetChildAt(i).GetType() == typeof(TextView))
                    {
                        ((TextView)toolbar.GetChildAt(i)).Typeface = Typeface.Default;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
           
        }

        #endregion

    }
}
