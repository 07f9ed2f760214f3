using Android.App;
using Android.OS;
using Android.Support.V7.App;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using IXRIVAN.Parameters;

namespace IXRIVAN.Activities
{
    /// <summary>
    /// One account's ledger on GardeshFragment, whose adapter fills the totals of this layout. Its
    /// callers (Customer_Adapter, CustomerAdapter, Adapters/HesabListAdapter) put the account id
    /// under "CustomerID" and its HesabTypes value under "HesabType", both as strings.
    /// </summary>
    [Activity(Label = "گردش حساب", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
    public class RptSanadDetActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.rpt_sanad_det_gardesh);
            int id = ParametersManagment.Parameter2int(Intent.GetStringExtra("CustomerID"), 0);
            short type = (short)ParametersManagment.Parameter2int(Intent.GetStringExtra("HesabType"), 1);
            var ft = SupportFragmentManager.BeginTransaction();
            ft.Replace(Resource.Id.rptSanadDetContainer, GardeshFragment.NewInstance(ClsGardeshHesab.GetAll(id, type), id, (HesabTypes)type));
            ft.Commit();
        }
    }
}
