/*
 * Shows a list of ClsGardeshHesab entries in a RecyclerView. NewInstance packs the list as JSON,
 * together with hId and hType, into the fragment arguments. OnCreate unpacks them and orders the
 * list by Date according to a sort saved in shared preferences. OnCreateView then binds a
 * RptSanadDetAdapter to the list. ChangeSort saves a new sort under the same preference key and
 * binds a fresh adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Views;
using Android.Support.V4.App;
using Android.Support.V7.Widget;

using Newtonsoft.Json;

using IXRIVAN.DAL;
using IXRIVAN.Enum;

namespace IXRIVAN.Fragments
{
    internal class GardeshFragment : Fragment
    {
        public RptSanadDetAdapter Adapter
        {
            get
            {
                // Null before OnCreateView has run, after OnDestroy has cleared the recycler, or
                // while no adapter is set.
                if (gardeshRecycler?.GetAdapter() != null)
                    return gardeshRecycler.GetAdapter() as RptSanadDetAdapter;
                else return null;
            }
        }
        public List<ClsGardeshHesab> List { get; set; }

        RecyclerView gardeshRecycler;
        Sort sort;
        HesabTypes hType;
        int hId;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Uses the same serializer settings as NewInstance, so the JSON written there reads
            // back into equal entries here.
            List<ClsGardeshHesab> tempList = JsonConvert.DeserializeObject<List<ClsGardeshHesab>>(Arguments.GetString("gardeshList"), new JsonSerializerSettings
            {
                FloatParseHandling = FloatParseHandling.Double,
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                Formatting = Formatting.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate
            });
            hId = Arguments.GetInt("hId");
            hType = (HesabTypes)Arguments.GetInt("hType");
            List = tempList.ToList() ?? throw new ArgumentNullException("tempList");
            var pref = Activity.GetSharedPreferences("ixrivan.ixrivan", Android.Content.FileCreationMode.Private);
            // Falls back to the value 1 when no sort was ever saved. Any sort other than the two
            // Date cases keeps the list in the order it was passed in.
            sort = (Sort)pref.GetInt("gardeshSort", 1);
            if (sort == Sort.DateDescending)
                List = List.OrderByDescending(x => x.Date).ToList();
            else if (sort == Sort.Date)
                List = List.OrderBy(x => x.Date).ToList();
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ContentHesabDocuments, container, false);
            Initialize(view);
            return view;
        }

        public static GardeshFragment NewInstance(IEnumerable<ClsGardeshHesab> list, int hId, HesabTypes hType)
        {

            var fragment = new GardeshFragment();

            Bundle bundle = new Bundle();

            // The list goes into the Bundle as a single JSON string, because a Bundle cannot hold
            // these objects directly.
            string productsList = JsonConvert.SerializeObject(list, new JsonSerializerSettings
            {
                FloatParseHandling = FloatParseHandling.Double,
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                Formatting = Formatting.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate
            });
            bundle.PutString("gardeshList", productsList);
            bundle.PutInt("hId", hId);
            bundle.PutInt("hType", (int)hType);

            fragment.Arguments = bundle;

            return fragment;
        }

        void Initialize(View view)
        {
            gardeshRecycler = view.FindViewById<RecyclerView>(Resource.Id.gardeshRecycler);
            gardeshRecycler.SetItemAnimator(new DefaultItemAnimator());
            gardeshRecycler.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            var itemDecoration = new ViewAux.VerticalSpaceItemDecoration(10);
            gardeshRecycler.AddItemDecoration(itemDecoration);
            // The adapter gets the sort, the recycler and hId/hType as well as the list, so it can
            // use them without asking the fragment.
            gardeshRecycler.SetAdapter(new RptSanadDetAdapter((Android.Support.V7.App.AppCompatActivity)Activity, List, sort, gardeshRecycler, hId, hType));
            // Scrolls to the last entry, so the view opens at the end of the ordered list.
            gardeshRecycler.GetLayoutManager().ScrollToPosition(gardeshRecycler.GetAdapter().ItemCount - 1);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Dropping these references makes the Adapter property return null from now on.
            List = null;
            gardeshRecycler = null;
        }

        public void ChangeSort(Sort sort)
        {
            // The saved value is the one OnCreate reads, so the choice also applies when the
            // fragment is created again.
            this.sort = sort;
            var pref = Activity.GetSharedPreferences("ixrivan.ixrivan", Android.Content.FileCreationMode.Private);
            var edit = pref.Edit();
            edit.PutInt("gardeshSort", (int)sort);
            edit.Apply();
            // The list is not reordered here. Only the new adapter receives the new sort.
            gardeshRecycler.SetAdapter(new RptSanadDetAdapter((Android.Support.V7.App.AppCompatActivity)Activity, List, sort, gardeshRecycler, hId, hType));
        }

    }
}
