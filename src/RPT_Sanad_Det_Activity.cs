/*
 * Shows a turnover report for one account in two modes: aggregated rows from
 * ClsGardeshHesab.GetAll and detailed rows from ClsSanadDetTemp.GetAll, both keyed by _HID and
 * _HType. The account comes from the "CustomerID" extra. When that extra is missing, it comes from
 * the customer list opened for selection, whose answer arrives in OnActivityResult. _Tafsili holds
 * the mode, and the search box's TextChanged handler, the picker result and item taps all route to
 * ListAll_Tafsili or ListAll_Tajmiee, each of which sets _Tafsili itself. Each mode keeps its rows
 * in its own field and on later calls only builds a new adapter with the current search text.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Widget;

namespace IXRIVAN
{
    [Activity(Label = "گزارش گردش اشخاص", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    public class RPT_Sanad_Det_Activity : Activity
    {
        private ListView _RPT_Sanad_Det_Temp_list;
        private EditText _editText_search_sanad_det_rpt;
        /// <summary>
        /// Detailed rows; ListAll_Tafsili queries them only while this is null or empty.
        /// </summary>
        private List<IXRIVAN.DAL.ClsSanadDetTemp> list_Tafsil;
        /// <summary>
        /// Aggregated rows; ListAll_Tajmiee queries them only while this is null or empty.
        /// </summary>
        private List<IXRIVAN.DAL.ClsGardeshHesab> list_Tajmi;
        private int _HID;
        private short _HType;
        /// <summary>
        /// False by default, so the first list shown is the aggregated one.
        /// </summary>
        private bool _Tafsili;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(2130903062);
            _editText_search_sanad_det_rpt = (EditText)FindViewById(2131099845);
            // Every edit of the search box rebuilds the adapter of the mode now on screen with the
            // new text, reusing that mode's cached rows.
            _editText_search_sanad_det_rpt.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                if (_Tafsili)
                {
                    ListAll_Tafsili();
                    return;
                }
                ListAll_Tajmiee();
            };
            // With a positive "CustomerID" extra the report opens for that account, of the "HesabType"
            // extra's type (1, customers, when missing). Otherwise the customer list opens in select mode.
            if (_HID <= 0 || _HType <= 0)
            {
                // Parameter2int is given 0 as the default, so a missing extra sends the code to
                // the customer picker below.
                int customerId = IXRIVAN.Parameters.ParametersManagment.Parameter2int(Intent.GetStringExtra("CustomerID"), 0);
                if (customerId > 0)
                {
                    _HID = customerId;
                    // The type falls back to 1 here, and OnActivityResult always uses 1.
                    _HType = (short)IXRIVAN.Parameters.ParametersManagment.Parameter2int(Intent.GetStringExtra("HesabType"), 1);
                    if (_Tafsili)
                    {
                        ListAll_Tafsili();
                    }
                    else
                    {
                        ListAll_Tajmiee();
                    }
                }
                else
                {
                    // Request code 1 is the only one OnActivityResult handles; SelectMode is
                    // passed as the string "true".
                    Intent intent = new Intent(this, typeof(Customer_List_Activity));
                    intent.PutExtra("SelectMode", "true");
                    StartActivityForResult(intent, 1);
                }
            }
            // The list methods look this ListView up by id themselves, so an early call from the
            // branch above still reaches it.
            _RPT_Sanad_Det_Temp_list = (ListView)FindViewById(2131099846);
            _RPT_Sanad_Det_Temp_list.FastScrollEnabled = true;
            // A tap on any row switches between the two modes; which row was tapped is not used.
            _RPT_Sanad_Det_Temp_list.ItemClick += OnListItemClick;
        }

        /// <summary>
        /// A cancelled pick leaves _HID at 0 and lists nothing; a SelectedID that does not parse
        /// becomes 0 through TryParse.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok && requestCode == 1)
            {
                int customerId = 0;
                int.TryParse(data.GetStringExtra("SelectedID"), out customerId);
                _HID = customerId;
                _HType = 1;
                if (_Tafsili)
                {
                    ListAll_Tafsili();
                    return;
                }
                ListAll_Tajmiee();
            }
        }

        protected void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Flipping first means the branch below shows the other mode: aggregated becomes
            // detailed and back again.
            _Tafsili = !_Tafsili;
            if (_Tafsili)
            {
                ListAll_Tafsili();
                return;
            }
            ListAll_Tajmiee();
        }

        private void ListAll_Tajmiee()
        {
            try
            {
                // Set here too, so whichever path called this, the next search edit or tap acts on
                // the mode now shown.
                _Tafsili = false;
                string search = ((EditText)FindViewById(2131099845)).Text;
                // The search text is normalised by Text.FixString before it reaches the adapter.
                search = Text.FixString(search);
                // An empty result is queried again on every call, so each search edit retries the
                // fetch until rows arrive.
                if (list_Tajmi == null || list_Tajmi.Count == 0)
                {
                    list_Tajmi = IXRIVAN.DAL.ClsGardeshHesab.GetAll(_HID, _HType);
                }
                search = Text.FixString(search);
                _RPT_Sanad_Det_Temp_list = (ListView)FindViewById(2131099650);
                ListView listView = (ListView)FindViewById(2131099846);
                // A fresh adapter is built on each call with the whole list and the search text.
                listView.Adapter = new RTP_SanadDet_Temprory_Tajmi_Adapter(this, list_Tajmi, search);
            }
            catch (Exception ex)
            {
                // Any exception leaves the previous adapter in place and shows its message in a
                // long toast.
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات اشخاص : " + ex.Message, ToastLength.Long).Show();
            }
        }

        private void ListAll_Tafsili()
        {
            try
            {
                // Set first so that the search handler and a later tap agree with the detailed
                // list shown.
                _Tafsili = true;
                string search = ((EditText)FindViewById(2131099845)).Text;
                search = Text.FixString(search);
                // Same caching as the aggregated list: queried only while null or empty.
                if (list_Tafsil == null || list_Tafsil.Count == 0)
                {
                    list_Tafsil = IXRIVAN.DAL.ClsSanadDetTemp.GetAll(_HID, _HType);
                }
                search = Text.FixString(search);
                _RPT_Sanad_Det_Temp_list = (ListView)FindViewById(2131099650);
                ListView listView = (ListView)FindViewById(2131099846);
                listView.Adapter = new RTP_SanadDet_Temprory_Adapter(this, list_Tafsil, search);
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات اشخاص : " + ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
