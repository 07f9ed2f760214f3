/*
 * Shows a titleless dialog in which the user picks a customer's location on a satellite map and
 * saves it. The customer arrives as JSON in the fragment arguments and is restored in OnCreate.
 * The map fragment is attached as a child and hands its map to OnMapReady, which centres on the
 * device's last network position and draws any stored location. Each map tap replaces the single
 * marker. OK sends an update script to the IxriVan service, saves the customer locally, notifies
 * CustomerDetailActivity, and closes only when the update succeeded.
 */
using System;
using System.Threading.Tasks;

using Firebase.Crash;

using Newtonsoft.Json;

using Android.OS;
using Android.Content;
using Android.Views;
using Android.Runtime;
using Android.Widget;
using Android.Locations;
using Android.Net;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Support.V4.App;

using IXRIVAN.DAL;
using IXRIVAN.galtemex.IxriVan;
using IXRIVAN.ViewAux;
using IXRIVAN.Activities;

namespace IXRIVAN.Fragments
{
	class MapEditDialogFragment : DialogFragment, IOnMapReadyCallback
	{
		GoogleMap map;
		RelativeLayout progressContainer;
		ClsCustomerDetail customer;
		SupportMapFragment mapFragment;
		PersianTextView cancel, ok;
		/// <summary>
		/// The one marker placed by the user or drawn from the stored location; it is null until
		/// then, and OK refuses to save without it.
		/// </summary>
		Marker marker;
		/// <summary>
		/// Set by UpdateCustomerAsync only after the script was accepted; Ok_Click reads it to
		/// choose between closing and showing a toast.
		/// </summary>
		bool updated;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.FragmentMapEdit, container, false);
			Inititalize(view);
			Populate();
			return view;
		}
		/// <summary>
		/// Create the fragment through this method rather than the constructor: the customer is
		/// carried as JSON under "customerInfo" so it survives fragment recreation, and OnCreate
		/// reads it back from that same key.
		/// </summary>
		public static MapEditDialogFragment NewInstatnce(ClsCustomerDetail cus)
		{
			Bundle bundle = new Bundle();
			bundle.PutString("customerInfo", JsonConvert.SerializeObject(cus));

			return new MapEditDialogFragment()
			{
				Arguments = bundle
			};
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			customer = JsonConvert.DeserializeObject<ClsCustomerDetail>(Arguments.GetString("customerInfo"));
		}
		void Inititalize(View view)
		{
			ok = view.FindViewById<PersianTextView>(Resource.Id.ok);
			cancel = view.FindViewById<PersianTextView>(Resource.Id.cancel);
			progressContainer = view.FindViewById<RelativeLayout>(Resource.Id.progressContainer);
		}
		void Populate()
		{
			cancel.Click += Cancel_Click;
			ok.Click += Ok_Click;
			progressContainer.Visibility = ViewStates.Invisible;
			try
			{
				// The map fragment is created and committed only once per instance; later calls
				// just ask the existing one for its map.
				if (mapFragment == null)
				{
					GoogleMapOptions options = new GoogleMapOptions();
					options.InvokeMapType(GoogleMap.MapTypeSatellite)
						.InvokeZoomControlsEnabled(false)
						.InvokeCompassEnabled(true)
						.InvokeZoomGesturesEnabled(true);

					FragmentTransaction fragTx = ChildFragmentManager.BeginTransaction();

					mapFragment = SupportMapFragment.NewInstance();
					fragTx.Replace(Resource.Id.map, mapFragment, "map");
					fragTx.Commit();
				}
				// The map arrives later in OnMapReady, so the marker and click handling cannot be
				// set up here.
				mapFragment.GetMapAsync(this);
			}catch(Exception e)
            {
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
            }
		}
		async void Ok_Click(object sender, EventArgs e)
		{
            if (marker != null)
            {
				// Cleared first so that a success from an earlier attempt cannot close the dialog
				// after a failed one.
				updated = false;
				await UpdateCustomerAsync(CustomerEditColumn.Location, marker.Position);
				if (updated)
					Dismiss();
				else
					Toast.MakeText(Activity, "ثبت موقعیت انجام نشد.", ToastLength.Long).Show();
			}
            else
				Toast.MakeText(Activity, "نقطه ای بر روی نقشه مشخص نشده است.", ToastLength.Long).Show();
		}
		void Cancel_Click(object sender, EventArgs e)
		{
			Dismiss();
		}
		public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			Android.App.Dialog dialog = base.OnCreateDialog(savedInstanceState);
			dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			return dialog;
		}
		/// <summary>
		/// Shows the progress overlay, logs in on a worker thread and submits one script that
		/// writes the location to the customer row. Only if Script_Add returns a positive count is
		/// the local copy saved, the activity told and updated set. Any failure, including a thrown
		/// exception, leaves updated false, and the overlay is hidden in every case.
		/// </summary>
		async Task UpdateCustomerAsync(CustomerEditColumn col, LatLng loc)
		{
			progressContainer.Post(delegate
			{
				progressContainer.Visibility = ViewStates.Visible;
			});

			var service = new IxriVan();
			service.CookieContainer = new System.Net.CookieContainer();
			service.Timeout = 15000;

			WebScript script = new WebScript()
			{
				DepID = customer.DepID,
				DateM = DateTime.Now
			};

			// Stores the point as 'latitude;longitude' in quotes, so 35.7 and 51.4 become
			// '35.7;51.4', the same layout that OnMapReady splits on ';'.
			string d = string.Concat(new object[] { "'", loc.Latitude, ";", loc.Longitude, "'" });
			// Single quotes inside the id are doubled so that the id stays inside the SQL string
			// literal.
			script.Script = "UPDATE [Customers] SET [Location]=" + d + ", [Modified]=getdate() WHERE [ID]='" + Convert.ToString(customer.Id)?.Replace("'", "''") + "'";
			script.Description = "تغییر موقعیت جغرافیایی " + customer.FullName;


			try
			{
				if (await Task.Run(() => service.Login(LoginInfo.UserName, LoginInfo.Password)))
				{
					if (service.Script_Add(script) > 0)
					{
						UpdateCustomerInstance(loc);
						await Task.Run(() => customer.Save());
						(Activity as CustomerDetailActivity).AfterUpdate(col, loc);
						updated = true;
					}
				}
            }
            catch (Exception e)
            {
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
            }
            finally
            {
				progressContainer.Post(delegate
				{
					progressContainer.Visibility = ViewStates.Invisible;
				});
			}
		}
		/// <summary>
		/// Keeps the in-memory customer in step with the uploaded location, using the same
		/// 'latitude;longitude' layout without the quotes.
		/// </summary>
		void UpdateCustomerInstance(LatLng loc)
		{
			customer.Location = loc.Latitude.ToString() + ";" + loc.Longitude.ToString();
			customer.Save();
		}

        public void OnMapReady(GoogleMap googleMap)
        {
			Location myLocation;
			// Only the network provider's last cached fix is read. It can be null, and then the
			// camera is not moved and no stored marker is drawn.
			using (var locationManager = (LocationManager) Activity.GetSystemService(Context.LocationService))
            {
				myLocation = locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);
            }


				map = googleMap;
            try
            {
				if (myLocation != null)
				{
					map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(myLocation.Latitude, myLocation.Longitude), 15));

					float latitude = 0, longitude = 0;

					if (!string.IsNullOrEmpty(customer.Location))
					{
						float.TryParse(customer.Location.Split(';')[0], out latitude);
						float.TryParse(customer.Location.Split(';')[1], out longitude);
					}

					// A zero coordinate, whether stored or left by a failed parse, counts as no
					// location.
					if (latitude != 0 && longitude != 0)
					{
						MarkerOptions markerOpt = new MarkerOptions();
						markerOpt.SetPosition(new LatLng(latitude, longitude));
						markerOpt.Draggable(false);
						marker = map.AddMarker(markerOpt);
					}
				}
			}
			catch(Exception e)
            {
				Loger.StartLog(e);
				FirebaseCrash.Report(e);
			}
				// Removing the handler before adding it keeps a single subscription if the map is
				// delivered again.
				map.MapClick -= Map_MapClick;
				map.MapClick += Map_MapClick;
		}

        private void Map_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
				MarkerOptions markerOpt = new MarkerOptions();
				markerOpt.SetPosition(e.Point);
				markerOpt.Draggable(false);
				// Clear removes the previous marker, so only the latest tap is kept and later sent
				// by OK.
				map.Clear();
				marker = map.AddMarker(markerOpt);
        }

        public override void OnDestroyView()
        {
            // If the map was never delivered, map is null here; the empty catch swallows that
            // error so that base.OnDestroyView still runs.
            try
            {
				cancel.Click -= Cancel_Click;
				ok.Click -= Ok_Click;
				map.MapClick -= Map_MapClick;
			}
			catch { }
			base.OnDestroyView();
        }
    }
}
