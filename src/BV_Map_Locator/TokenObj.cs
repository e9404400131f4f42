using BandwidthVista2;
using System.Drawing;
using BVHelper;

namespace BV_Map_Locator
{
    public partial class MapLocator
    {
        /// <summary>
        /// new vystem for token object, you create this object with location and tcpinfo, then you copy them to lists and display. needed for smooth drawing
        /// </summary>
        public class TokenObj
        {
            Location l;
            TCPUDPConnection t;
            Rectangle r;
            string remoteip;
            /// <summary>
            /// Left null when the connection has no remote endpoint.
            /// </summary>
            public string RemoteIP
            {
                get { return remoteip; }
                set { remoteip = value; }
            }

            /// <summary>
            /// Set by picMap_Paint to the plotted spot and read by the click hit test, so it stays
            /// empty until the token is first painted.
            /// </summary>
            public Rectangle Rect
            {
                get { return r; }
                set { r = value; }
            }

            public Location Loco
            {
                get { return l; }
                set { l = value; }
            }
            public TCPUDPConnection TcpT
            {
                get { return t; }
                set { t = value; }
            }
        }
    }
}
