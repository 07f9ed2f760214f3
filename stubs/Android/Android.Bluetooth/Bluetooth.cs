// Stand-in for the Android host: Android.Bluetooth. The bonded devices are the lines of
// <data folder>/bluetooth.txt ("ADDRESS NAME", one a line); what is written to a device's socket is
// appended to <data folder>/bluetooth-<ADDRESS>.out (a printer's paper).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;

namespace Android.Bluetooth
{
    /// <summary>
    /// Unlike Android, the adapter reports itself enabled and on whatever it is asked, discovery
    /// calls do nothing, and every device reports itself bonded.
    /// </summary>
    public enum State { Off = 10, TurningOn = 11, On = 12, TurningOff = 13 }
    public enum Bond { None = 10, Bonding = 11, Bonded = 12 }

    public class BluetoothManager : Java.Lang.Object
    {
        internal static readonly BluetoothManager Instance = new BluetoothManager();
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;
    }

    public class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        static string DevicesFile => Path.Combine(HostPaths.DataDir, "bluetooth.txt");

        /// <summary>The adapter, or null when the data folder has no bluetooth.txt (no Bluetooth on the device).</summary>
        public static BluetoothAdapter DefaultAdapter => File.Exists(DevicesFile) ? new BluetoothAdapter() : null;

        public bool IsEnabled => true;
        public State State => State.On;
        public string Name => "Host";
        public string Address => "00:00:00:00:00:00";
        public bool Enable() => true;
        public bool Disable() => true;
        public bool IsDiscovering => false;
        public bool StartDiscovery() => true;
        public bool CancelDiscovery() => true;

        public ICollection<BluetoothDevice> BondedDevices =>
            File.ReadAllLines(DevicesFile)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => { var p = l.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries); return new BluetoothDevice(p[0], p.Length > 1 ? p[1].Trim() : p[0]); })
                .ToList();

        public BluetoothDevice GetRemoteDevice(string address) => BondedDevices.FirstOrDefault(d => d.Address == address) ?? new BluetoothDevice(address, address);
        /// <summary>
        /// Checks only the length, where Android also requires upper-case hex pairs separated by
        /// colons.
        /// </summary>
        public static bool CheckBluetoothAddress(string address) => address != null && address.Length == 17;
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string address, string name) { Address = address; Name = name; }
        public string Address { get; }
        public string Name { get; }
        public Bond BondState => Bond.Bonded;
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
        public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
        public override string ToString() => Address;
        public override bool Equals(object obj) => obj is BluetoothDevice d && d.Address == Address;
        public override int GetHashCode() => Address.GetHashCode();
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        Stream _out;
        internal BluetoothSocket(BluetoothDevice device) { RemoteDevice = device; }
        public BluetoothDevice RemoteDevice { get; }
        public bool IsConnected { get; private set; }

        public void Connect()
        {
            var path = Path.Combine(HostPaths.DataDir, "bluetooth-" + RemoteDevice.Address.Replace(':', '-') + ".out");
            _out = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            IsConnected = true;
        }
        public System.Threading.Tasks.Task ConnectAsync() { Connect(); return System.Threading.Tasks.Task.CompletedTask; }

        public Stream OutputStream => _out ?? throw new Java.IO.IOException("socket not connected");
        /// <summary>
        /// Each read gets a fresh empty stream that ends at once, where Android's blocks for
        /// incoming data.
        /// </summary>
        public Stream InputStream => new MemoryStream();
        public void Close() { _out?.Dispose(); IsConnected = false; }
        public override void Dispose() => Close();
    }
}
