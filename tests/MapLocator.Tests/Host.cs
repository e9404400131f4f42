using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BV_Map_Locator;
using BV_Map_Locator.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BV_Map_Locator.Tests
{
    /// <summary>
    /// a MapLocator docked in a shown Form and monitoring a card, as the example host joins it,
    /// with the user settings back at their defaults and the data file placing 127.0.0.2 and 127.0.0.3
    /// </summary>
    sealed class Host : IDisposable
    {
        public readonly Form Form = new Form();
        public readonly MapLocator Map;
        public readonly NetworkInterface Nic = NetworkInterface.GetAllNetworkInterfaces().First(n => n.OperationalStatus == OperationalStatus.Up);

        public Host()
        {
            Settings.Default.Reset();
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cities.csv");
            if (!File.ReadAllText(data).Contains("127.0.0.2"))
                File.AppendAllText(data, "127.0.0.2,127.0.0.2,NL,Netherlands,North Holland,Amsterdam,52.374,4.8897,20\n"
                    + "127.0.0.3,127.0.0.3,JP,Japan,Tokyo,Tokyo,35.6895,139.6917,3\n");
            Form.ClientSize = new System.Drawing.Size(721, 384);
            Map = new MapLocator();
            Map.Dock = DockStyle.Fill;
            Form.Controls.Add(Map);
            Form.Show();
            Map.MonitorNic(Nic);
        }

        public T Get<T>(string field)
        {
            return Ui.Get<T>(Map, field);
        }

        /// <summary>
        /// waits for the next tick of the monitor timer
        /// </summary>
        public void Tick()
        {
            bool ticked = false;
            EventHandler onTick = delegate { ticked = true; };
            System.Windows.Forms.Timer timer = Get<System.Windows.Forms.Timer>("tMonitor");
            timer.Tick += onTick;
            Assert.True(Ui.WaitFor(() => ticked, 5000));
            timer.Tick -= onTick;
        }

        /// <summary>
        /// moves the mouse onto the painted token and clicks the map, then waits until the tooltip is shown
        /// </summary>
        public MapLocator.TokenObj ClickToken(Func<MapLocator.TokenObj, bool> which)
        {
            MapLocator.TokenObj token = null;
            Assert.True(Ui.WaitFor(() => (token = (Get<MapLocator.TokenObj[]>("drawnTokens") ?? new MapLocator.TokenObj[0])
                .FirstOrDefault(t => which(t) && !t.Rect.IsEmpty)) != null, 10000));
            PictureBox pic = Get<PictureBox>("picMap");
            Ui.Raise(pic, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, token.Rect.X, token.Rect.Y + 2, 0));
            Ui.Raise(pic, "OnClick", EventArgs.Empty);
            // RefreshThis, the end of the details' threads, turns on the tooltip's owner drawing as it shows it
            Assert.True(Ui.WaitFor(() => Get<ToolTip>("tCountryTip").OwnerDraw, 10000));
            return Get<MapLocator.TokenObj>("Showtoken");
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }

    static class Ui
    {
        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static void Raise(Control c, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// pumps the UI's messages until the condition holds or the time is up
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                if (condition())
                    return true;
                Thread.Sleep(20);
            }
            return condition();
        }
    }

    /// <summary>
    /// a TCP listener on a loopback address and a client connected to it; closed with a reset, so nothing lingers in TIME_WAIT
    /// </summary>
    sealed class Loopback : IDisposable
    {
        public readonly TcpListener Listener;
        public readonly TcpClient Client = new TcpClient();
        public readonly Socket Accepted;

        public Loopback(string address)
        {
            Listener = new TcpListener(IPAddress.Parse(address), 0);
            Listener.Start();
            Client.Connect((IPEndPoint)Listener.LocalEndpoint);
            Accepted = Listener.AcceptSocket();
        }

        public IPEndPoint ListenerEnd { get { return (IPEndPoint)Listener.LocalEndpoint; } }
        public IPEndPoint ClientEnd { get { return (IPEndPoint)Client.Client.LocalEndPoint; } }

        public void Dispose()
        {
            Client.Client.LingerState = new LingerOption(true, 0);
            Accepted.LingerState = new LingerOption(true, 0);
            Client.Close();
            Accepted.Close();
            Listener.Stop();
        }
    }
}
