using System.Net;

namespace BVHelper
{
    public enum Protocol { TCP, UDP }

    /// <summary>
    /// one row of the TCP or UDP table
    /// </summary>
    public class TCPUDPConnection
    {
        public Protocol Protocol { get; set; }
        public IPEndPoint Local { get; set; }
        /// <summary>
        /// null for UDP, 0.0.0.0:0 for a listener
        /// </summary>
        public IPEndPoint Remote { get; set; }
        /// <summary>
        /// TCP state name (LISTEN, ESTAB, ...), empty for UDP
        /// </summary>
        public string State { get; set; }
        public int PID { get; set; }
        public string ProcessName { get; set; }

        /// <summary>
        /// local address:port
        /// </summary>
        public string LocalAddress
        {
            get { return Local.ToString(); }
        }

        public override string ToString()
        {
            return Protocol + " " + Local + " " + Remote + " " + State + " " + PID;
        }
    }
}
