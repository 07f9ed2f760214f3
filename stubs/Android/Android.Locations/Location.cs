// Stand-in for the Android host: Android.Locations. Fixes come from the driver (`gps LAT LON`) and go
// to every registered listener; the last one is the last known location.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Host;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; Time = Java.Lang.JavaSystem.CurrentTimeMillis(); }
        public Location(Location l) { Provider = l.Provider; Latitude = l.Latitude; Longitude = l.Longitude; Accuracy = l.Accuracy; Time = l.Time; Altitude = l.Altitude; Speed = l.Speed; Bearing = l.Bearing; }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public float Speed { get; set; }
        public float Bearing { get; set; }
        public long Time { get; set; }
        public long ElapsedRealtimeNanos { get; set; }
        /// <summary>
        /// HasAccuracy is always true, and HasAltitude and HasSpeed are always false, even after
        /// Altitude or Speed is set; on Android, each reports whether its value has been set.
        /// </summary>
        public bool HasAccuracy => true;
        public bool HasAltitude => false;
        public bool HasSpeed => false;
        public bool IsFromMockProvider => false;
        public Bundle Extras { get; set; }

        public float DistanceTo(Location dest) { var r = new float[1]; DistanceBetween(Latitude, Longitude, dest.Latitude, dest.Longitude, r); return r[0]; }
        /// <summary>
        /// Uses the haversine formula on a sphere of radius 6371000 m and fills only results[0], so
        /// 0,0 to 0,1 gives about 111195 m. Android uses an ellipsoid model and also writes the
        /// bearings when the array is longer.
        /// </summary>
        public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
        {
            const double R = 6371000;
            double dLat = (endLatitude - startLatitude) * Math.PI / 180, dLon = (endLongitude - startLongitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(startLatitude * Math.PI / 180) * Math.Cos(endLatitude * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            results[0] = (float)(R * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }
        public override string ToString() => "Location[" + Provider + " " + Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "]";
    }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
    }

    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2, Low = 1, Medium = 2, High = 3 }
    public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
        public bool AltitudeRequired { get; set; }
        public bool BearingRequired { get; set; }
        public bool SpeedRequired { get; set; }
        public bool CostAllowed { get; set; }
        public Accuracy HorizontalAccuracy { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        public const string FusedProvider = "fused";

        internal static readonly LocationManager Instance = new LocationManager();
        readonly List<(ILocationListener listener, string provider)> _listeners = new List<(ILocationListener, string)>();
        Location _last;

        public IList<string> AllProviders => new List<string> { GpsProvider, NetworkProvider, PassiveProvider };
        /// <summary>
        /// Provider queries ignore their arguments: the list is always gps, network and passive,
        /// gps is always best, and every provider counts as enabled. Android answers from the
        /// device's providers and settings.
        /// </summary>
        public IList<string> GetProviders(bool enabledOnly) => AllProviders;
        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => AllProviders;
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;
        public bool IsProviderEnabled(string provider) => true;
        public Location GetLastKnownLocation(string provider) { lock (_listeners) return _last == null ? null : new Location(_last) { Provider = provider }; }

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (_listeners) { _listeners.RemoveAll(l => l.listener == listener && l.provider == provider); _listeners.Add((listener, provider)); }
        }
        public void RequestLocationUpdates(long minTime, float minDistance, Criteria criteria, ILocationListener listener, Looper looper) => RequestLocationUpdates(GpsProvider, minTime, minDistance, listener);
        /// <summary>
        /// A single update is registered as an ongoing one, so the listener keeps hearing later
        /// fixes until RemoveUpdates, whereas Android drops it after the first fix.
        /// </summary>
        public void RequestSingleUpdate(string provider, ILocationListener listener, Looper looper) => RequestLocationUpdates(provider, 0, 0, listener);
        public void RemoveUpdates(ILocationListener listener) { lock (_listeners) _listeners.RemoveAll(l => l.listener == listener); }

        /// <summary>A fix from the driver (`gps LAT LON`): the listeners hear it on the UI thread.</summary>
        public static void HostFix(double latitude, double longitude)
        {
            var m = Instance;
            List<(ILocationListener listener, string provider)> ls;
            lock (m._listeners)
            {
                m._last = new Location(GpsProvider) { Latitude = latitude, Longitude = longitude, Accuracy = 5 };
                ls = m._listeners.ToList();
            }
            foreach (var l in ls)
            {
                var loc = new Location(m._last) { Provider = l.provider };
                UiThread.Post(() => l.listener.OnLocationChanged(loc));
            }
            HostFixed?.Invoke(m._last);
        }

        internal static event Action<Location> HostFixed;
        internal static Location HostLast { get { lock (Instance._listeners) return Instance._last; } }
    }

    public class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string GetAddressLine(int index) => null;
        public string Locality { get; set; }
        public string CountryName { get; set; }
    }

    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Android.Content.Context context) { }
        public Geocoder(Android.Content.Context context, Java.Util.Locale locale) { }
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) => new List<Address>();
        public System.Threading.Tasks.Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults) => System.Threading.Tasks.Task.FromResult(GetFromLocation(latitude, longitude, maxResults));
        public static bool IsPresent => false;
    }
}
