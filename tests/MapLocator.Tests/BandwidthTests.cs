/*
 * Exercises the MapLocator's bandwidth display through a Host, which exposes named members of the
 * control through Get and advances the display one step per Tick. Each test builds and disposes
 * its own Host. Several tests assign to Settings.Default (DISPLAYBYTES, MAPIMAGE, RX1, RX2,
 * MAXSPEED), which is one shared instance for the whole process, so those values remain for the
 * tests that run later. ColourChangeReloadsTheMetersAndTheMap also saves them per user.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BV_Map_Locator;
using BV_Map_Locator.Properties;
using Xunit;

namespace BV_Map_Locator.Tests
{
    public class BandwidthTests
    {
        [Fact]
        public void EachSecondTheLabelsMetersAndGraphFollowTheCard()
        {
            using (Host h = new Host())
            {
                h.Tick();
                // The RX rate shows the last byte count in bytes, and the TX percent label ends
                // with a space after the percent sign.
                Assert.Equal("RX " + h.Map.LastRX + " B", h.Get<Label>("lblRXps").Text);
                Assert.Equal("TX " + h.Map.TXPercent + " % ", h.Get<Label>("lblTXPercent").Text);
                Assert.Equal(h.Map.RXPercent, h.Get<RXTXMeter>("rxtxMeter1").Percent);
                // MB divides by 1024 twice as a float, so 3145728 bytes reads as 3 MB.
                Assert.Equal("Total RX: " + (h.Get<long>("TotalbytesRec") / 1024f / 1024f) + " MB", h.Get<Label>("lblRXTotal").Text);
                Assert.StartsWith("Session TX: ", h.Get<Label>("lblSessTX").Text);
                Assert.Contains(h.Nic.Description, h.Get<string>("nicDescription"));
                // The RX graph has one point for each stored percentage.
                Assert.Equal(h.Get<System.Collections.Generic.List<float>>("bytePercentagesRX").Count, h.Get<PointF[]>("pfRX").Length);
            }
        }

        [Fact]
        public void TotalsAreShownInTheChosenUnit()
        {
            using (Host h = new Host())
            {
                Settings.Default.DISPLAYBYTES = "Bytes";
                h.Tick();
                // With "Bytes" the total is the raw count followed by B.
                Assert.Equal("Total RX: " + h.Get<long>("TotalbytesRec") + " B", h.Get<Label>("lblRXTotal").Text);
                Settings.Default.DISPLAYBYTES = "KB";
                h.Tick();
                // With "KB" the total is divided once by 1024 as a float, so 1536 bytes reads as
                // 1.5 KB.
                Assert.Equal("Total TX: " + (h.Get<long>("TotalbytesSen") / 1024f) + " KB", h.Get<Label>("lblTXTot").Text);
            }
        }

        [Fact]
        public void ScatterGraphDrawsDotsWhereTheLineGraphDrawsNone()
        {
            using (Host h = new Host())
            {
                h.Tick();
                // Before SetGraphType is called, the RX path gets no points.
                Assert.Equal(0, h.Get<GraphicsPath>("gpRX").PointCount);
                h.Map.SetGraphType("Scatter Graph");
                h.Tick();
                // Under "Scatter Graph" each stored percentage adds four path points, so 60
                // samples give 240.
                Assert.Equal(4 * h.Get<System.Collections.Generic.List<float>>("bytePercentagesRX").Count, h.Get<GraphicsPath>("gpRX").PointCount);
            }
        }

        [Fact]
        public void FilledGraphKeepsItsHistoryToTheWidthAndStartsFromZero()
        {
            using (Host h = new Host())
            {
                h.Map.SetGraphType("Filled Graph");
                h.Tick();
                int width = h.Get<int>("wdstretch");
                List<long> rx = h.Get<List<long>>("byteListRX"), tx = h.Get<List<long>>("byteListTX");
                // Both histories are padded up to the width with non-zero samples, so the next
                // ticks have to trim them.
                while (rx.Count < width) { rx.Add(7); tx.Add(7); }
                h.Tick();
                h.Tick();
                // After two more ticks the history holds exactly width entries, starts with 0, and
                // the drawn series has one point per entry.
                Assert.Equal(width, rx.Count);
                Assert.Equal(0, rx[0]);
                Assert.Equal(width, h.Get<PointF[]>("pfRX").Length);
            }
        }

        [Fact]
        public void MaxSpeedTakesTheCardTheSavedValueOrItself()
        {
            using (Host h = new Host())
            {
                h.Map.ChangeMaxSpeed(5000000);
                Assert.Equal(5000000, h.Map.MaxSpeed);
                Assert.Equal(5000000, Settings.Default.MAXSPEED);
                h.Map.ChangeMaxSpeed(1);
                // A speed of 1 leaves the previous 5000000 in place.
                Assert.Equal(5000000, h.Map.MaxSpeed);
                h.Map.ChangeMaxSpeed(0);
                // A speed of 0 takes the card's own Speed, and that value is also stored in the
                // settings.
                Assert.Equal(h.Nic.Speed, h.Map.MaxSpeed);
                Assert.Equal(h.Nic.Speed, Settings.Default.MAXSPEED);
            }
        }

        [Fact]
        public void ResetSessionRestartsTheSessionCountersFromTheTotals()
        {
            using (Host h = new Host())
            {
                h.Tick();
                // The first item of the RX reset menu copies both current totals into the session
                // start counters.
                h.Get<ContextMenuStrip>("ctRXReset").Items[0].PerformClick();
                Assert.Equal(h.Get<long>("TotalbytesRec"), h.Get<long>("SessStartbytesRec"));
                Assert.Equal(h.Get<long>("TotalbytesSen"), h.Get<long>("SessStartbytesSen"));
            }
        }

        [Fact]
        public void ColourChangeReloadsTheMetersAndTheMap()
        {
            using (Host h = new Host())
            {
                Settings.Default.MAPIMAGE = "map_fade";
                Settings.Default.RX1 = Settings.Default.RX2 = Color.Blue;
                Settings.Default.Save();
                h.Map.TCPColorChange();
                Bitmap map = (Bitmap)h.Get<PictureBox>("picMap").BackgroundImage;
                // MAPIMAGE names the resource bitmap that becomes the map background, and the test
                // checks it by its corner pixel.
                Assert.Equal(Resources.map_fade.GetPixel(0, 0), map.GetPixel(0, 0));
                RXTXMeter meter = h.Get<RXTXMeter>("rxtxMeter1");
                meter.Percent = 100;
                Bitmap drawn = new Bitmap(meter.Width, meter.Height);
                meter.DrawToBitmap(drawn, new Rectangle(0, 0, meter.Width, meter.Height));
                // With both RX colours blue the gradient is uniform, so the middle of a full meter
                // must be exactly blue. RXTXMeter copies its colours only when RXorTX is set, so
                // this shows the colours were reloaded.
                Assert.Equal(Color.Blue.ToArgb(), drawn.GetPixel(meter.Width / 2, meter.Height / 2).ToArgb());
            }
        }
    }
}
