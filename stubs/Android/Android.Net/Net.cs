// Stand-in for the Android host: Android.Net (Uri, and connectivity that reports the host's network as up).
using System;

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        sealed class Impl : Uri
        {
            readonly string _s;
            public Impl(string s) { _s = s; }
            public override string ToString() => _s;
        }

        public static Uri Parse(string uriString) => new Impl(uriString);
        public static Uri FromFile(Java.IO.File file) => new Impl("file://" + file.AbsolutePath);
        public static Uri FromParts(string scheme, string ssp, string fragment) => new Impl(scheme + ":" + ssp + (fragment != null ? "#" + fragment : ""));
        public static readonly Uri Empty = new Impl("");
        public string Scheme { get { var s = ToString(); var i = s.IndexOf(':'); return i < 0 ? null : s.Substring(0, i); } }
        public string Path
        {
            get
            {
                var s = ToString();
                if (s.StartsWith("file://")) return s.Substring(7);
                return System.Uri.TryCreate(s, UriKind.Absolute, out var u) ? u.AbsolutePath : s;
            }
        }
        public string Host => System.Uri.TryCreate(ToString(), UriKind.Absolute, out var u) ? u.Host : null;
        public string LastPathSegment => System.IO.Path.GetFileName(Path);
        public string GetQueryParameter(string key)
        {
            var s = ToString(); var q = s.IndexOf('?');
            if (q < 0) return null;
            // Values are decoded with UnescapeDataString, which leaves '+' as it is, whereas
            // Android's getQueryParameter turns '+' into a space.
            foreach (var p in s.Substring(q + 1).Split('&')) { var kv = p.Split(new[] { '=' }, 2); if (kv[0] == key) return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1]) : ""; }
            return null;
        }
        public override bool Equals(object obj) => obj is Uri u && u.ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9 }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
        public bool IsAvailable => true;
        public ConnectivityType Type => ConnectivityType.Wifi;
        public string TypeName => "WIFI";
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Every query yields a connected Wi-Fi NetworkInfo, whereas Android reports the real state
        /// and gives null for ActiveNetworkInfo when offline.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
        public NetworkInfo GetNetworkInfo(ConnectivityType type) => new NetworkInfo();
        public NetworkInfo[] GetAllNetworkInfo() => new[] { new NetworkInfo() };
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public bool IsWifiEnabled => true;
    }
}
