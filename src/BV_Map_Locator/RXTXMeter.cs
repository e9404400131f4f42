using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BV_Map_Locator.Properties;

namespace BV_Map_Locator
{
    /// <summary>
    /// vertical level meter for the RX or TX side, filled from the bottom to Percent in that side's two colours
    /// </summary>
    public class RXTXMeter : UserControl
    {
        private string rxortx;
        private float percent;
        private Color color1;
        private Color color2;

        public RXTXMeter()
        {
            this.DoubleBuffered = true;
            this.RXorTX = "RX";
        }

        /// <summary>
        /// "RX" or "TX": setting it takes that side's colours from Settings
        /// </summary>
        public string RXorTX
        {
            get { return rxortx; }
            set
            {
                rxortx = value;
                if (rxortx == "TX")
                {
                    color1 = Settings.Default.TX1;
                    color2 = Settings.Default.TX2;
                }
                else
                {
                    color1 = Settings.Default.RX1;
                    color2 = Settings.Default.RX2;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// level of the meter, 0 to 100
        /// </summary>
        public float Percent
        {
            get { return percent; }
            set
            {
                percent = value;
                this.Refresh();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float level = percent;
            if (!(level > 0)) { level = 0; }
            if (level > 100) { level = 100; }
            int height = (int)(ClientSize.Height * level / 100);
            if (height < 1 || ClientSize.Width < 1)
                return;
            Rectangle bar = new Rectangle(0, ClientSize.Height - height, ClientSize.Width, height);
            using (LinearGradientBrush lgb = new LinearGradientBrush(ClientRectangle, color1, color2, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(lgb, bar);
            }
        }
    }
}
