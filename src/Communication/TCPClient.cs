/*
 * Sends a byte buffer once to a host and port over TCP, but only after that host answers a ping.
 * Sending failures are logged and reported to Firebase Crash rather than thrown.
 */
using Android.Bluetooth;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace IXRIVAN.Communication
{
    public class TCPClient
    {
        private System.Collections.Generic.List<byte> Buffer;
        private string EndPointIP;
        private int PortNumber;
        public TCPClient(System.Collections.Generic.List<byte> buff, string endPointIP, int portNumber)
        {
            Buffer = buff;
            EndPointIP = endPointIP;
            PortNumber = portNumber;
        }

        public void SendViaSocket()
        {
            try
            {
                var res = Ping(EndPointIP);
                // A host that does not answer the ping is skipped silently, with nothing logged.
                if (!res) return;

                // The host name or IP text is resolved through DNS, and the first returned address
                // is used.
                IPEndPoint hostEndPoint = new IPEndPoint(Dns.GetHostEntry(EndPointIP).AddressList[0], PortNumber);
                Socket clientSocket = new Socket(AddressFamily.InterNetwork,
                                                    SocketType.Stream,
                                                     ProtocolType.Tcp);
                clientSocket.Connect(hostEndPoint);

                clientSocket.Send(Buffer.ToArray());
                clientSocket.Shutdown(SocketShutdown.Both);
                clientSocket.Close();
            }
            catch (Exception ex)
            {
                IXRIVAN.DAL.Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        public static bool Ping(string ip)
        {
            try
            {
                System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                var ReplyDto = ping.Send(ip);
                // Only an IPStatus of Success counts. Any other status, or any exception such as
                // an unresolvable name, gives false.
                if (ReplyDto.Status.ToString().Equals("Success", StringComparison.OrdinalIgnoreCase))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
    }


}
