using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BVHelper;
using Xunit;

namespace BV_Map_Locator.Tests
{
    public class ConnectionTests
    {
        private static readonly Process Me = Process.GetCurrentProcess();

        [Fact]
        public void NewConnectionHandsOnOpenedAndClosedConnections()
        {
            using (Host h = new Host())
            {
                List<TCPUDPConnection> last = null;
                // The handler keeps only the latest list, so each wait below checks the most
                // recent table.
                h.Map.NewConnection += delegate(List<TCPUDPConnection> conns) { last = conns; };
                IPEndPoint client, server;
                using (Loopback lb = new Loopback("127.0.0.1"))
                {
                    client = lb.ClientEnd;
                    server = lb.ListenerEnd;
                    // Table changes come from a one-second poll, so the test waits instead of
                    // reading once.
                    Assert.True(Ui.WaitFor(() => last != null && last.Any(c => c.LocalAddress == client.ToString()), 10000));
                    TCPUDPConnection estab = last.First(c => c.LocalAddress == client.ToString());
                    Assert.Equal(Protocol.TCP, estab.Protocol);
                    Assert.Equal(server, estab.Remote);
                    Assert.Equal("ESTAB", estab.State);
                    Assert.Equal(Me.Id, estab.PID);
                    Assert.Equal(Me.ProcessName, estab.ProcessName);
                    TCPUDPConnection listen = last.First(c => c.LocalAddress == server.ToString() && c.State == "LISTEN");
                    Assert.Equal(new IPEndPoint(IPAddress.Any, 0), listen.Remote);
                }
                Assert.True(Ui.WaitFor(() => !last.Any(c => c.LocalAddress == client.ToString() || c.LocalAddress == server.ToString()), 10000));
            }
        }

        [Fact]
        public void RowsDecodePortsStatesAndUdpWithoutRemote()
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (Loopback lb = new Loopback("127.0.0.1"))
            {
                lb.Accepted.Shutdown(SocketShutdown.Send); // the server closes first: FIN_WAIT_2 on its side, CLOSE_WAIT on the client's
                List<TCPUDPConnection> conns = null;
                // The table is read afresh on each retry. CLOSE_WAIT is matched by the client's
                // local end, and FIN_WAIT_2 by the row whose remote is the client.
                Assert.True(Ui.WaitFor(() => (conns = new IPHelper().GetConnections()).Any(c => c.LocalAddress == lb.ClientEnd.ToString() && c.State == "CLOSE_WAIT")
                    && conns.Any(c => c.Remote != null && c.Remote.Equals(lb.ClientEnd) && c.State == "FIN_WAIT_2"), 5000));
                // Single also requires exactly one row with the client as its remote. Its local
                // port, decoded by ToPort's byte swap, must equal the listener's port.
                TCPUDPConnection server = conns.Single(c => c.Remote != null && c.Remote.Equals(lb.ClientEnd));
                Assert.Equal(lb.ListenerEnd.Port, server.Local.Port);
                TCPUDPConnection u = conns.Single(c => c.LocalAddress == udp.Client.LocalEndPoint.ToString());
                Assert.Equal(Protocol.UDP, u.Protocol);
                // UDP rows carry no remote end, so Remote is null for the socket found by its
                // local end.
                Assert.Null(u.Remote);
                Assert.Equal(Me.Id, u.PID);
            }
        }
    }
}
