/*
 * Lists bonded Bluetooth devices and sends a byte buffer to one of them over an RFCOMM socket.
 * Print calls are serialised through a static flag, so a second instance waits until the first
 * finishes before connecting.
 */
using Android.Bluetooth;
using IXRIVAN.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Util;
using Firebase.Crash;
using Android.App;
using System.Net.Sockets;

namespace IXRIVAN.Communication
{
    class ClsBluetooth
    {

        private BluetoothDevice _Dev;

        private List<byte> _Buffer;
        public ClsBluetooth(BluetoothDevice dev, List<byte> buffer)
        {
            _Dev = dev;
            _Buffer = buffer;
        }

        private static object ob = new object();
        /// <summary>
        /// This flag is shared across all instances. Print polls it every 100 ms and clears it
        /// after both success and failure.
        /// </summary>
        static bool isPrinting = false;
        /// <summary>
        /// Number of bytes written per chunk before each 2 s pause.
        /// </summary>
        static int MAX_BUFFER = 2048;
        int tryCount = 0;
        public static ICollection<BluetoothDevice> GetAll()
        {
            try
            {
                var bluetooth = BluetoothAdapter.DefaultAdapter;
                // A missing or disabled adapter yields an empty list rather than null.
                if (bluetooth != null && bluetooth.IsEnabled)
                {
                    var R = bluetooth.BondedDevices;
                    bluetooth.Dispose();
                    return R;
                }
                else
                {
                    return new List<BluetoothDevice>();
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
                return new List<BluetoothDevice>();
            }
        }

        public void Print()
        {
            try
            {
                while (isPrinting) System.Threading.Thread.Sleep(100);
                lock (ob) isPrinting = true;
                tryCount++;
                var uuid = UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");
                BluetoothSocket socket = _Dev.CreateInsecureRfcommSocketToServiceRecord(uuid);
                socket.Connect();
                System.Threading.Thread.Sleep(300);
                var L = _Buffer.Count;
                int idx = 0;
                // Sends 2048-byte slices until the remaining count drops to zero or below, so 5000
                // bytes go as 2048, 2048 and 904. An empty buffer still makes one empty write
                // because the test comes after the body.
                do
                {
                    byte[] s = _Buffer.Skip(idx * MAX_BUFFER).Take(MAX_BUFFER).ToArray();
                    socket.OutputStream.Write(s, 0, s.Length);
                    socket.OutputStream.Flush();
                    L = L - MAX_BUFFER;
                    idx++;
                    System.Threading.Thread.Sleep(2000);
                } while (L > 0);
                socket.OutputStream.Close();
                socket.Close();
                socket.Dispose();
            }
            catch (Java.IO.IOException)
            {
            }
            catch (Exception ex)
            {
                // Only exceptions other than Java I/O errors reach here. I/O errors end the print
                // without any log.
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
            lock (ob) isPrinting = false;
        }
    }
}
