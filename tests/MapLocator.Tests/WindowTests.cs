/*
 * tests the windows opened from the details labels. The whois window is checked against a local
 * one-shot server, against a token without an address, and against a port where nothing listens.
 * The map window's title is checked for the link built from the token's coordinates while the
 * culture uses a decimal comma.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using BV_Map_Locator.Properties;
using Xunit;

namespace BV_Map_Locator.Tests
{
    public class WindowTests
    {
        private static T OpenedWindow<T>() where T : Form
        {
            T form = null;
            // pumps messages while polling the open forms for the newest one of type T, for up to
            // five seconds.
            Assert.True(Ui.WaitFor(() => (form = Application.OpenForms.OfType<T>().LastOrDefault()) != null, 5000));
            return form;
        }

        [Fact]
        public void WhoisLinkShowsTheServersRecordForTheDot()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            string query = null;
            // accepts one client, reads a single line as the query, writes one record, and closes
            // the connection, which ends the reply.
            Thread answer = new Thread(delegate()
            {
                using (TcpClient c = server.AcceptTcpClient())
                using (StreamReader r = new StreamReader(c.GetStream()))
                using (StreamWriter w = new StreamWriter(c.GetStream()))
                {
                    query = r.ReadLine();
                    w.Write("NetName: TEST-NET\r\n");
                }
            });
            // a background thread does not keep the process alive if no client ever connects.
            answer.IsBackground = true;
            answer.Start();
            using (Host h = new Host())
            using (Loopback lb = new Loopback("127.0.0.3"))
            {
                // set after Host is built, because its constructor resets the settings and would
                // overwrite these values.
                Settings.Default.WHOISSERVER = "127.0.0.1";
                Settings.Default.WHOISPORT = ((IPEndPoint)server.LocalEndpoint).Port;
                h.ClickToken(t => t.RemoteIP == "127.0.0.3");
                Ui.Raise(h.Get<Label>("lblWhois"), "OnClick", EventArgs.Empty);
                using (Whois wo = OpenedWindow<Whois>())
                {
                    Assert.Equal("Whois - 127.0.0.3", wo.Text);
                    Assert.True(Ui.WaitFor(() => Ui.Get<TextBox>(wo, "txtWhois").Text == "NetName: TEST-NET\r\n", 5000));
                    // query is assigned before the reply is written, so it is set once the reply
                    // text has arrived.
                    Assert.Equal("127.0.0.3", query);
                }
            }
            server.Stop();
        }

        [Fact]
        public void WhoisSaysWhenThereIsNoAddressOrNoServer()
        {
            using (Whois none = new Whois(new MapLocator.TokenObj()))
            {
                // with no remote address the message is present without showing the window.
                Assert.Equal("This connection has no remote address.", Ui.Get<TextBox>(none, "txtWhois").Text);
            }
            // starting and then stopping the listener yields a port where nothing listens, so the
            // connection is refused.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            Settings.Default.WHOISSERVER = "127.0.0.1";
            Settings.Default.WHOISPORT = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            MapLocator.TokenObj token = new MapLocator.TokenObj();
            token.RemoteIP = "8.8.8.8";
            using (Whois wo = new Whois(token))
            {
                wo.Show();
                Assert.True(Ui.WaitFor(() => Ui.Get<TextBox>(wo, "txtWhois").Text.StartsWith("Whois query to 127.0.0.1 failed: "), 5000));
            }
            // discards the whois settings changed here and restores the saved values.
            Settings.Default.Reload();
        }

        [Fact]
        public void GoogleMapLinkSendsTheBrowserToTheDotsPlace()
        {
            using (Host h = new Host())
            using (Loopback lb = new Loopback("127.0.0.3"))
            {
                h.ClickToken(t => t.RemoteIP == "127.0.0.3");
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // the culture is changed only around the click and restored in finally. The title
                // must still show dots, so the coordinates have to be formatted independently of
                // the culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL"); // a decimal comma
                try { Ui.Raise(h.Get<Label>("lblMap"), "OnClick", EventArgs.Empty); }
                finally { Thread.CurrentThread.CurrentCulture = culture; }
                using (GoogleMap gm = OpenedWindow<GoogleMap>())
                {
                    // WebBrowser under Mono has no engine and keeps no Url: the title names where it was sent
                    Assert.Equal("Google Map - http://www.bandwidth-tools.example/bandwidth-monitor-vista/online-map.php?lat=35.6895&lng=139.6917", gm.Text);
                }
            }
        }
    }
}
