/*
 * Holds a TCP endpoint's address and port. IsEmpty starts true and turns false once Ip or Port is
 * assigned, even to an empty string or zero.
 */
namespace IXRIVAN.Communication
{
    class TCPDevice
    {
        private string _ip;
        private int _port;

        public string Ip
        {
            get { return _ip; }
            set { IsEmpty = false; _ip = value; }
        }
        public int Port
        {
            get { return _port; }
            set { IsEmpty = false; _port = value; }
        }
        public bool IsEmpty { get; set; }
        public TCPDevice()
        {
            IsEmpty = true;
        }
    }
}
