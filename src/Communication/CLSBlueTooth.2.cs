/*
 * Sends a byte buffer to a paired Bluetooth device over an RFCOMM socket, and lists the bonded
 * devices when the adapter is on. Print polls a static flag every 100 ms until no other print
 * holds it, then sets it under a shared lock. It then connects, writes the whole buffer and closes
 * the stream and socket. After the try/catch it clears the flag, whether the send worked or not.
 */
using Android.Bluetooth;
using Java.Util;
using IXRIVAN.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IXRIVAN.Communication
{
    class CLSBlueTooth
    {
        private BluetoothDevice _Dev;
        private List<byte> _Buffer;

        public CLSBlueTooth(BluetoothDevice dev, List<byte> buffer)
        {
            _Dev = dev;
            _Buffer = buffer;
        }

        static object ob = new object();
        static bool isPrinting = false;

        /// <summary>
        /// Returns the bonded devices only when an adapter exists and is enabled; a missing or
        /// disabled adapter, or any exception, gives an empty list instead of null.
        /// </summary>
        public static ICollection<BluetoothDevice> GetAll()
        {
            try
            {
                BluetoothAdapter btAdepter = BluetoothAdapter.DefaultAdapter;

                if (btAdepter != null && btAdepter.IsEnabled)
                {
                    return btAdepter.BondedDevices;
                }

                return new List<BluetoothDevice>();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return new List<BluetoothDevice>();
            }
        }

        int tryCount = 0;

        public void Print()
        {
            int currentLine = 0;
            try
            {
                while (isPrinting)
                {
                    Thread.Sleep(100);
                }

                lock (ob)
                {
                    isPrinting = true;
                }

                tryCount++;

                // The standard Serial Port Profile UUID, which asks the device for its
                // serial-style RFCOMM service.
                UUID uuid = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");
                BluetoothSocket btSocket = _Dev.CreateInsecureRfcommSocketToServiceRecord(uuid);
                btSocket.Connect();

                Thread.Sleep(300);

                btSocket.OutputStream.Write(_Buffer.ToArray(), 0, _Buffer.ToArray().Length);

                Thread.Sleep(300);
                btSocket.OutputStream.Close();

                btSocket.Close();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "Print_BlueTooth/Line:" + currentLine.ToString());
            }

            // Runs after the catch, so a failed connect or write still releases the flag and later
            // prints do not wait forever.
            lock (ob)
            {
                isPrinting = false;
            }
        }
    }
}
