/*
 * Holds an IP and port for a TCP target. IsEmpty is true from construction until either Ip or Port
 * is assigned, even if the assigned value is empty.
 */
namespace IXRIVAN.Communication
{
    class TcpDevice
    {
        private string _ip;
        private int _port;
        public string Ip
        {
            get { return _ip; }
            set
            {
                this.IsEmpty = false;
                _ip = value;
            }
        }
        public int Port
        {
            get { return _port; }
            set
            {
                this.IsEmpty = false;
                _port = value;
            }
        }

        public bool IsEmpty { get; set; }

        public TcpDevice()
        {
            this.IsEmpty = true;
        }
    }
}
