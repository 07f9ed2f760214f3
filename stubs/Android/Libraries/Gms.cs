// Stand-in for the Android host's Google Play services bindings (maps, location, availability). Maps are
// not drawn: the map records markers and camera moves; the fused location client hears the driver's `gps` fixes.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// This stub always reports Success, where the library checks the device. GetErrorString
        /// below gives SERVICE_MISSING for every non-zero code, where the library names each code.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => false;
        public string GetErrorString(int errorCode) => errorCode == 0 ? "SUCCESS" : "SERVICE_MISSING";
        public Android.App.Dialog GetErrorDialog(Android.App.Activity activity, int errorCode, int requestCode) => new Android.App.Dialog(activity);
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => "lat/lng: (" + Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
    }

    public class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Pos; internal string TitleText; internal string SnippetText; internal bool IsDraggable;
        public MarkerOptions SetPosition(LatLng latlng) { Pos = latlng; return this; }
        public MarkerOptions SetTitle(string title) { TitleText = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { SnippetText = snippet; return this; }
        public MarkerOptions Draggable(bool d) { IsDraggable = d; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) => this;
        /// <summary>
        /// The icon is dropped, and markers carry no icon here; Google Maps draws the given icon.
        /// </summary>
        public MarkerOptions InvokeIcon(BitmapDescriptor icon) => this;
    }

    public class Marker : Java.Lang.Object
    {
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool Draggable { get; set; }
        public bool Visible { get; set; } = true;
        public string Id { get; internal set; }
        internal GoogleMapRef Map;
        public void Remove() => Map?.Markers.Remove(this);
        public void ShowInfoWindow() { }
        public void HideInfoWindow() { }
    }

    public class GoogleMapRef { internal readonly List<Marker> Markers = new List<Marker>(); }

    public class BitmapDescriptor : Java.Lang.Object { }

    public static class BitmapDescriptorFactory
    {
        public const float HueRed = 0;
        public const float HueGreen = 120;
        public const float HueBlue = 240;
        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor();
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor();
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor();
    }

    public class CameraPosition : Java.Lang.Object
    {
        /// <summary>
        /// Tilt and bearing are dropped and have no properties here, unlike Google Maps, which
        /// keeps both.
        /// </summary>
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; }
        public LatLng Target { get; }
        public float Zoom { get; }
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback : IJavaObject { void OnMapReady(GoogleMap googleMap); }

    public class CameraUpdate : Java.Lang.Object
    {
        internal LatLng Target; internal float Zoom;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate { Target = latLng };
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Target = latLng, Zoom = zoom };
        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate { Zoom = zoom };
        public static CameraUpdate NewCameraPosition(CameraPosition p) => new CameraUpdate { Target = p.Target, Zoom = p.Zoom };
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; }
        public bool CompassEnabled { get; set; }
        public bool ZoomGesturesEnabled { get; set; }
        public bool ScrollGesturesEnabled { get; set; }
        public bool MapToolbarEnabled { get; set; }
        /// <summary>
        /// This changes none of the gesture properties above, unlike Google Maps, which sets all of
        /// them.
        /// </summary>
        public void SetAllGesturesEnabled(bool enabled) { }
    }

    /// <summary>A map: markers and the camera are recorded; the driver's taps on it come as MapClick.</summary>
    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNone = 0;
        public const int MapTypeNormal = 1;
        public const int MapTypeSatellite = 2;
        public const int MapTypeTerrain = 3;
        public const int MapTypeHybrid = 4;

        public class MapClickEventArgs : EventArgs { public MapClickEventArgs(LatLng point) { Point = point; } public LatLng Point { get; } }
        public class MarkerClickEventArgs : EventArgs { public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; } public bool Handled { get; set; } public Marker Marker { get; } }
        public class MarkerDragEndEventArgs : EventArgs { public MarkerDragEndEventArgs(Marker marker) { Marker = marker; } public Marker Marker { get; } }
        public class CameraChangeEventArgs : EventArgs { }

        readonly GoogleMapRef _ref = new GoogleMapRef();
        int _ids;
        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<MarkerDragEndEventArgs> MarkerDragEnd;
        public int MapType { get; set; } = MapTypeNormal;
        public bool MyLocationEnabled { get; set; }
        public bool TrafficEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        internal IReadOnlyList<Marker> Markers => _ref.Markers;

        public Marker AddMarker(MarkerOptions options)
        {
            var m = new Marker { Position = options.Pos, Title = options.TitleText, Snippet = options.SnippetText, Draggable = options.IsDraggable, Id = "m" + _ids++, Map = _ref };
            _ref.Markers.Add(m);
            return m;
        }
        public void Clear() => _ref.Markers.Clear();
        public void MoveCamera(CameraUpdate update) => CameraPosition = new CameraPosition(update.Target ?? CameraPosition.Target, update.Zoom > 0 ? update.Zoom : CameraPosition.Zoom, 0, 0);
        /// <summary>
        /// The camera jumps at once here, while Google Maps animates the move.
        /// </summary>
        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);
        /// <summary>
        /// The listener is ignored, unlike Google Maps, which calls it on taps. Only MapClick hears
        /// taps here.
        /// </summary>
        public void SetOnMapClickListener(Java.Lang.Object l) { }
        internal void HostClick(double lat, double lon) => MapClick?.Invoke(this, new MapClickEventArgs(new LatLng(lat, lon)));
    }

    public class GoogleMapOptions : Java.Lang.Object
    {
        public GoogleMapOptions InvokeMapType(int mapType) => this;
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeZoomGesturesEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeCamera(Android.Gms.Maps.Model.CameraPosition camera) => this;
        public GoogleMapOptions InvokeLiteMode(bool lite) => this;
    }

    public class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        readonly GoogleMap _map = new GoogleMap();
        public static SupportMapFragment NewInstance() => new SupportMapFragment();
        /// <summary>
        /// The options are discarded here, where the library applies them to the new map.
        /// </summary>
        public static SupportMapFragment NewInstance(GoogleMapOptions options) => new SupportMapFragment();
        public void GetMapAsync(IOnMapReadyCallback callback) => UiThread.Post(() => callback.OnMapReady(_map));
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new MapView(Context) { HostMap = _map };
    }

    public class MapFragment : Android.App.Fragment
    {
        readonly GoogleMap _map = new GoogleMap();
        public static MapFragment NewInstance() => new MapFragment();
        public static MapFragment NewInstance(GoogleMapOptions options) => new MapFragment();
        public void GetMapAsync(IOnMapReadyCallback callback) => UiThread.Post(() => callback.OnMapReady(_map));
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new MapView(Context) { HostMap = _map };
    }

    public class MapView : Android.Widget.FrameLayout
    {
        internal GoogleMap HostMap;
        public MapView(Context context) : base(context) { }
        public MapView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public void GetMapAsync(IOnMapReadyCallback callback) { var m = HostMap ?? (HostMap = new GoogleMap()); UiThread.Post(() => callback.OnMapReady(m)); }
        public void OnCreate(Bundle b) { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() { }
    }

    public static class MapsInitializer
    {
        public static int Initialize(Context context) => 0;
    }
}

namespace Android.Gms.Location
{
    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public const int PriorityBalancedPowerAccuracy = 102;
        public const int PriorityLowPower = 104;
        public const int PriorityNoPower = 105;
        public long Interval { get; private set; }
        public int Priority { get; private set; }
        public static LocationRequest Create() => new LocationRequest();
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        /// <summary>
        /// Fastest interval, smallest displacement and update count are ignored. Every callback
        /// hears every fix, even after SetNumUpdates(1), which in the library stops updates after
        /// one.
        /// </summary>
        public LocationRequest SetFastestInterval(long millis) => this;
        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
        public LocationRequest SetSmallestDisplacement(float meters) => this;
        public LocationRequest SetNumUpdates(int n) => this;
    }

    public class LocationResult : Java.Lang.Object
    {
        internal LocationResult(IList<Android.Locations.Location> locations) { Locations = locations; }
        public IList<Android.Locations.Location> Locations { get; }
        public Android.Locations.Location LastLocation => Locations.Count > 0 ? Locations[Locations.Count - 1] : null;
    }

    public class LocationAvailability : Java.Lang.Object
    {
        /// <summary>
        /// Always true here, and OnLocationAvailability is never called; the library reports real
        /// availability.
        /// </summary>
        public bool IsLocationAvailable => true;
    }

    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result) { }
        public virtual void OnLocationAvailability(LocationAvailability locationAvailability) { }
    }

    /// <summary>The fused client: its callbacks hear the driver's fixes on the UI thread; the last location is the last fix.</summary>
    public class FusedLocationProviderClient : Java.Lang.Object
    {
        readonly List<LocationCallback> _callbacks = new List<LocationCallback>();
        internal FusedLocationProviderClient()
        {
            Android.Locations.LocationManager.HostFixed += loc =>
            {
                LocationCallback[] cbs;
                lock (_callbacks) cbs = _callbacks.ToArray();
                foreach (var c in cbs) UiThread.Post(() => c.OnLocationResult(new LocationResult(new List<Android.Locations.Location> { new Android.Locations.Location(loc) { Provider = "fused" } })));
            };
        }
        /// <summary>
        /// The looper is ignored and results always go to the UI thread; the library delivers on
        /// the given looper.
        /// </summary>
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            lock (_callbacks) if (!_callbacks.Contains(callback)) _callbacks.Add(callback);
            return Task.CompletedTask;
        }
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback) => RequestLocationUpdatesAsync(request, callback, null);
        public Task RemoveLocationUpdatesAsync(LocationCallback callback) { lock (_callbacks) _callbacks.Remove(callback); return Task.CompletedTask; }
        public Task<Android.Locations.Location> GetLastLocationAsync()
        {
            var l = Android.Locations.LocationManager.HostLast;
            return Task.FromResult(l == null ? null : new Android.Locations.Location(l) { Provider = "fused" });
        }
    }

    public static class LocationServices
    {
        static FusedLocationProviderClient _client;
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => _client ?? (_client = new FusedLocationProviderClient());
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Android.App.Activity activity) => GetFusedLocationProviderClient((Context)activity);
    }
}
