using System.Collections.Generic;
using System.Timers;

namespace BVHelper
{
    /// <summary>
    /// polls the connection table about once a second from its construction and raises ConnectionChange
    /// with a List&lt;TCPUDPConnection&gt; whenever the table differs from the one it last sent
    /// </summary>
    public class TCPUDPConnections
    {
        public delegate void d_ChangeEvent(object o);

        public event d_ChangeEvent ConnectionChange;

        private IPHelper helper = new IPHelper();
        private Timer poll = new Timer(1000);
        private string lastTable = null;

        public TCPUDPConnections()
        {
            poll.AutoReset = false;
            poll.Elapsed += new ElapsedEventHandler(poll_Elapsed);
            poll.Start();
        }

        private void poll_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                List<TCPUDPConnection> conns = helper.GetConnections();
                string table = string.Join("\n", conns);
                if (table != lastTable && ConnectionChange != null)
                {
                    lastTable = table;
                    ConnectionChange(conns);
                }
            }
            catch { } // the next poll tries again
            finally
            {
                poll.Start();
            }
        }
    }
}
