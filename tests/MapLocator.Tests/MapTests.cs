/*
 * tests the map control through the Host fixture and the city lookup on its own. Loopback
 * connections to addresses that the data file places, and to addresses it does not, are waited for
 * among the drawn tokens. Their positions and painted colours are then checked against the
 * projection and the default colour settings. Clicking a token is checked for the details it fills
 * in, and the lookup is called directly at the edges of its ranges.
 */
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using BV_Map_Locator.Properties;
using BVCityMapper;
using Xunit;

namespace BV_Map_Locator.Tests
{
    public class MapTests
    {
        [Fact]
        public void LocatedConnectionsAreDotsInTheirStateColourListenersAlongTheBottom()
        {
            using (Host h = new Host())
            using (Loopback located = new Loopback("127.0.0.2"))
            using (Loopback unlocated = new Loopback("127.0.0.4"))
            {
                MapLocator.TokenObj[] drawnTokens = null;
                // drawnTokens is read by reflection and may still be null before the first paint,
                // so the wait covers both the placed dot and the listener token of the unplaced
                // connection.
                Assert.True(Ui.WaitFor(() => (drawnTokens = h.Get<MapLocator.TokenObj[]>("drawnTokens")) != null
                    && drawnTokens.Any(t => t.RemoteIP == "127.0.0.2" && !t.Rect.IsEmpty)
                    && drawnTokens.Any(t => t.TcpT.LocalAddress == unlocated.ListenerEnd.ToString() && !t.Rect.IsEmpty), 10000));
                Assert.DoesNotContain(drawnTokens, t => t.RemoteIP == "127.0.0.4");
                PictureBox pic = h.Get<PictureBox>("picMap");
                Rectangle dot = drawnTokens.First(t => t.RemoteIP == "127.0.0.2").Rect;
                // x is half the width plus longitude times width/360, and y is half the height
                // minus latitude times height/175; pic.Width / 2 is integer division. For a
                // 720-wide picture, x = 360 + 4.8897 * 2 = 369.78, which truncates to 369.
                Assert.Equal(new Point((int)(pic.Width / 2 + 4.8897 * pic.Width / 360f), (int)(pic.Height / 2 - 52.374 * pic.Height / 175f)), dot.Location);
                Bitmap shot = new Bitmap(pic.Width, pic.Height);
                pic.DrawToBitmap(shot, new Rectangle(0, 0, pic.Width, pic.Height));
                // Host resets the settings, so the default established colour is expected five
                // pixels below the dot's corner.
                Assert.Equal(Settings.Default.TCP_ESTAB.ToArgb(), shot.GetPixel(dot.X, dot.Y + 5).ToArgb());
                Rectangle listener = drawnTokens.First(t => t.TcpT.LocalAddress == unlocated.ListenerEnd.ToString()).Rect;
                // listeners sit 15 pixels above the details panel rather than at any geographic
                // place.
                Assert.Equal(h.Map.Height - h.Get<Panel>("pnlDetails").Height - 15, listener.Y);
                Assert.Equal(Settings.Default.TCP_LISTEN.ToArgb(), shot.GetPixel(listener.X + 5, listener.Y + 5).ToArgb());
            }
        }

        [Fact]
        public void ClickingADotShowsItsConnectionDetails()
        {
            using (Host h = new Host())
            using (Loopback lb = new Loopback("127.0.0.3"))
            {
                Label whois = h.Get<Label>("lblWhois");
                // clearing the text first makes the details' later assignment raise TextChanged.
                whois.Text = "";
                int setOn = 0;
                // records which thread set the whois label, so the check below can compare it with
                // the test's UI thread.
                whois.TextChanged += delegate { setOn = System.Threading.Thread.CurrentThread.ManagedThreadId; };
                h.ClickToken(t => t.RemoteIP == "127.0.0.3");
                Assert.Equal(System.Threading.Thread.CurrentThread.ManagedThreadId, setOn); // the details are set on the UI thread
                string tip = h.Get<string>("ttiptext");
                System.Diagnostics.Process me = System.Diagnostics.Process.GetCurrentProcess();
                // both ends of the loopback connection belong to the test process, so the tip
                // names this process and its id.
                Assert.Contains("Process: " + me.ProcessName + " - PID: " + me.Id + "\r\n", tip);
                // the local address is matched only up to its prefix, because the client's local
                // end is not fixed by the test.
                Assert.Contains("Country: Japan\r\nCity: Tokyo\r\nRegion: Tokyo\r\nLongtitude: 139.6917\r\nLatitude: 35.6895\r\nArea Code: 3\r\nProtocol: TCP\r\nLocal: 127.0.0.", tip);
                Assert.EndsWith("Remote IP: 127.0.0.3\r\n", tip);
                Assert.Equal(new Size(16, 11), h.Get<Image>("flag").Size);
            }
        }

        [Fact]
        public void LookupTakesRangesInclusiveAndNothingBetween()
        {
            CityMapper cm = new CityMapper();
            // both ends of a range match, and addresses in a gap between ranges yield null.
            Assert.Equal("Mountain View", cm.getCity(IPAddress.Parse("8.8.8.0")).city);
            Assert.Equal("Mountain View", cm.getCity(IPAddress.Parse("8.8.8.255")).city);
            Assert.Equal("Amsterdam", cm.getCity(IPAddress.Parse("193.0.7.255")).city);
            Assert.Null(cm.getCity(IPAddress.Parse("8.8.5.0")));
            Assert.Null(cm.getCity(IPAddress.Parse("193.0.8.0")));
        }
    }
}
