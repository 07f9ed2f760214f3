// Stand-in for the Android host: Context.GetSystemService answers with the host's device stand-ins.
using System.Collections.Generic;
using Android.Content;

namespace Android.Host
{
    static class SystemServices
    {
        static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        internal static Java.Lang.Object Get(string name, Context context)
        {
            lock (Services)
            {
                if (Services.TryGetValue(name, out var s)) return s;
                switch (name)
                {
                    case Context.LocationService: s = Android.Locations.LocationManager.Instance; break;
                    case Context.LayoutInflaterService: return Android.Views.LayoutInflater.From(context);
                    case Context.InputMethodService: s = new Android.Views.InputMethods.InputMethodManager(); break;
                    case Context.TelephonyService: s = new Android.Telephony.TelephonyManager(); break;
                    case Context.ConnectivityService: s = new Android.Net.ConnectivityManager(); break;
                    case Context.AlarmService: s = new Android.App.AlarmManager(); break;
                    case Context.ClipboardService: s = new ClipboardManager(); break;
                    case Context.WindowService: s = new Android.App.IWindowManager(); break;
                    case Context.BluetoothService: s = Android.Bluetooth.BluetoothManager.Instance; break;
                    case Context.VibratorService: s = new Android.OS.Vibrator(); break;
                    default: return null;
                }
                Services[name] = s;
                return s;
            }
        }
    }
}

namespace Android.OS
{
    public class Vibrator : Java.Lang.Object
    {
        /// <summary>
        /// Vibrate does nothing and HasVibrator is always false in this stub, whereas on Android,
        /// HasVibrator reports whether the device has a vibrator.
        /// </summary>
        public void Vibrate(long milliseconds) { }
        public bool HasVibrator => false;
    }
}
