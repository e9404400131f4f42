/*
 * Draws a world map with a dot for each network connection and a scrolling bandwidth chart for one
 * network interface, and shows the details of a connection in a popup. Connection lists arrive
 * through the linker's ConnectionEvent. Each connection is geolocated where possible into a token,
 * and the tokens are copied into drawnTokens, which picMap_Paint projects onto the map. Once
 * MonitorNic has set the interface and started the one-second timer, each tick turns the
 * byte-counter deltas into percentages of maxspeed and updates the labels and meters.
 * LoadPaintArgs then rebuilds the chart points that the paint handler draws. A click hit-tests the
 * tokens on a worker thread, builds the popup text on the UI thread, then looks up the owning
 * process's icon on further threads before the owner-drawn tooltip is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using BV_Map_Locator.Properties;
using BandwidthVista2;
using BVCityMapper;
using BVHelper;
using System.Net.NetworkInformation;
using System.Media;

namespace BV_Map_Locator
{
    public partial class MapLocator : UserControl
    {

        /// <summary>
        /// Number of per-second samples the chart keeps. The constructor sets it to a fifth of the
        /// screen working-area width, and each tick raises it to a fifth of the control width if
        /// that is larger. LoadPaintArgs spaces samples 5 pixels apart, so the history spans the
        /// width; for example, 1920 pixels gives 384 samples.
        /// </summary>
        private int wdstretch = 150;
        /// <summary>
        /// Country flag for the selected connection, drawn in the top-left of the popup.
        /// ClearDetails resets it to null, so a connection without a country shows no flag.
        /// </summary>
        private Image flag = null;
        /// <summary>
        /// delegate for sending new connections back to the connectionwindow
        /// </summary>
        /// <param name="Tokens"></param>
        public delegate void d_NewConnection(List<TCPUDPConnection> Tokens);
        /// <summary>
        /// event for new connection
        /// </summary>
        public event d_NewConnection NewConnection;
        /// <summary>
        /// Last mouse position over the map, updated on every move. The click hit test and the
        /// popup placement both read it instead of the click arguments.
        /// </summary>
        private Point mousePoint = new Point(0, 0);

        /// <summary>
        /// Popup text built by setDetails and shown by RefreshThis once the icon lookup has
        /// finished.
        /// </summary>
        private string ttiptext = "";

        /// <summary>
        /// delegate to set the details for location/process
        /// </summary>
        private delegate void d_SetDetails();
        /// <summary>
        /// delegate to set the application icon for location/process
        /// </summary>
        /// <param name="ico"></param>
        private delegate void d_IconCollected(Icon ico);
        /// <summary>
        /// Delegates used with Invoke to run refresh and detail updates on the UI thread.
        /// </summary>
        private delegate void d_Refresh();
        private delegate void d_Refreshs();
        private delegate void d_showRemote(string sip);

        /// <summary>
        /// Icon drawn in the popup beside the flag. It is the owning process's icon when the
        /// collector returns one, otherwise the globe resource that ClearDetails restores.
        /// </summary>
        private Icon dico = Properties.Resources.globe;
        /// <summary>
        /// font used for the chart
        /// </summary>
        private Font fnt = new Font("Tahoma", 7, FontStyle.Italic);
        /// <summary>
        /// Font for the interface description and clock text in the top-left of the map.
        /// </summary>
        private Font fnt8 = new Font("Tahoma", 8, FontStyle.Italic);
        /// <summary>
        /// location labels in the picture box
        /// </summary>
        private Label lblWhois = new Label();
        /// <summary>
        /// Link labels placed over the map by LoadCountryControls. lblMap opens a map window at the
        /// selected token's coordinates, and lblWhois opens a Whois window for that token.
        /// </summary>
        private Label lblMap = new Label();

        /// <summary>
        /// Token chosen by the last click hit test. setDetails, getAppIcon and both link labels
        /// read it, and it stays set until another token is hit.
        /// </summary>
        private TokenObj Showtoken = null;

        private IconCollector iconcollect = new IconCollector();// for collecting icon from an executable.

        /// <summary>
        /// Paths of small squares used only by the Scatter Graph mode; LoadPaintArgs resets and
        /// refills them each tick.
        /// </summary>
        private GraphicsPath gpRX = new GraphicsPath();
        private GraphicsPath gpTX = new GraphicsPath();

        /// <summary>
        /// Raises ConnectionEvent with a List of TCPUDPConnection. The constructor hooks it twice:
        /// once to forward the list and once to geolocate it.
        /// </summary>
        private TcpUdpLinker tup = new TcpUdpLinker();// The TCP UDP connection linker
        private CityMapper cm = new CityMapper();// This is the component for locating a remote IP address.

        /// <summary>
        /// Rebuilt from scratch on each connection event, then copied to drawnTokens. Painting and
        /// hit testing iterate that array, not this list.
        /// </summary>
        private List<TokenObj> loco = new List<TokenObj>();// list of locations found
        private TokenObj[] drawnTokens;// copy of the locations found, used for drawing
        /// <summary>
        /// sold colour brush
        /// </summary>
        private SolidBrush sb = new SolidBrush(Color.Wheat);
        /// <summary>
        /// discription of the nic we are monitoring
        /// </summary>
        private string nicDescription = "";
        /// <summary>
        /// List of bytes we have received each second
        /// </summary>
        private List<long> byteListRX = new List<long>();
        /// <summary>
        /// list of bytes we have sent each second
        /// </summary>
        private List<long> byteListTX = new List<long>();
        /// <summary>
        /// contains the percentages of a bytelist
        /// </summary>
        private List<float> bytePercentagesRX = new List<float>();
        /// <summary>
        /// contains the percentages of a bytelist
        /// </summary>
        private List<float> bytePercentagesTX = new List<float>();
        
        //global variables, i know but it saves loading and saving constantly
        private Brush sbgreen = Brushes.LightGreen;

        private Brush sbwhite = Brushes.White;

        /// <summary>
        /// Background gradient for the details panel, created once in the constructor from the
        /// panel's client rectangle.
        /// </summary>
        private LinearGradientBrush lgb;
        /// <summary>
        /// This defines the units that the graph will be drawn in. 
        /// All increments are this number or a multiple of this number
        /// </summary>
        private float BytesPercent;

        private float pcntRXTot;// final drawing percentage for the rx
        private float pcntTXTot;// final drawing percentage for the tx
        private float percentGraph;// this is how many pixels make a percent in the height of the chart
        private float fTopGraph;// this is the height from the top of the picturebox at the bottom of the chart in pixels
        private float graphX;// where the chart starts drawing from the right hand side of the picturebox
        /// <summary>
        /// Chart full-scale value in bits per second. The scale labels divide it by 1000 to show
        /// Kbps, and by 1000 again to show Mbps.
        /// </summary>
        private long maxspeed;

        /// <summary>
        /// Point lists built by LoadPaintArgs, newest sample first, then copied into pfRX and pfTX
        /// for picMap_Paint. While pfRX is null, the paint handler returns without drawing
        /// anything.
        /// </summary>
        private List<PointF> pntsRXCurves;
        private List<PointF> pntsTXCurves;
        private PointF[] pfRX;
        private PointF[] pfTX;

        /// <summary>
        /// Pixels per degree of longitude and latitude, recomputed for each token from the current
        /// map size.
        /// </summary>
        private double degreesX;
        private double degreesY;
        /// <summary>
        /// Toggled on each Scatter Graph paint, so the squares alternate between the first and
        /// second RX/TX colour settings.
        /// </summary>
        private bool flashOn = true;

        /// <summary>
        /// Chart mode set by SetGraphType. Paint and LoadPaintArgs recognise "Line Graph", "Filled
        /// Graph" and "Scatter Graph"; any other string matches no case, so no chart series is
        /// drawn.
        /// </summary>
        private string grphType = "Line Graph";
        /// <summary>
        /// Gate for the popup. setDetails sets it; tCountryTip_Popup cancels any popup while it is
        /// false and then clears it, so one detail build allows one popup.
        /// </summary>
        private bool showBalloon = false;
        /// <summary>
        /// total bytes RXed since windows startup
        /// </summary>
        private long TotalbytesRec;
        /// <summary>
        /// total bytes Sent since windows startup
        /// </summary>
        private long TotalbytesSen;

        /// <summary>
        /// total bytes rxed at the start of this session
        /// </summary>
        private long SessStartbytesRec;
        /// <summary>
        /// total bytes sent at the start of this session
        /// </summary>
        private long SessStartbytesSen;
        /// <summary>
        /// total bytes rxed on this session
        /// </summary>
        private long SessCurrentbytesRec;
        /// <summary>
        /// total bytes sent this session
        /// </summary>
        private long SessCurrentbytesSen;
        /// <summary>
        /// here is the total bytes at this second subtracted from last second
        /// tickRX is the total bytes received this second
        /// </summary>
        private long tickRX, tickTX;
        /// <summary>
        /// in the end we will subtract lasttickTX from tickRX / lasttickRX is the RX total bytes from last second
        /// </summary>
        private long lasttickRX, lasttickTX;

        /// <summary>
        /// Counter snapshot, re-read from ThisNic on every tick.
        /// </summary>
        private IPv4InterfaceStatistics ipv4Stats;

        /// <summary>
        /// Interface chosen by MonitorNic. The timer tick and ChangeMaxSpeed(0) dereference it, so
        /// MonitorNic must run before either.
        /// </summary>
        private NetworkInterface ThisNic;

        public MapLocator()
        {
            // Must run first, because every following line touches designer-created controls.
            InitializeComponent();
            wdstretch = Screen.GetWorkingArea(this).Width / 5;
            // Picks the map background from the MAPIMAGE setting; any value other than the one
            // compared here gives the faded map.
            if (Settings.Default.MAPIMAGE == "nsa_open")
            {
                picMap.BackgroundImage = Properties.Resources.nsa_open;
            }
            else
            {
                picMap.BackgroundImage = Properties.Resources.map_fade;
            }
            rxtxMeter1.RXorTX = "RX";
            rxtxMeter2.RXorTX = "TX";
            pnlDetails.Controls.Add(rxtxMeter1);
            pnlDetails.Controls.Add(rxtxMeter2);
            lgb = new LinearGradientBrush(pnlDetails.ClientRectangle, Color.Black, Color.DarkBlue, 170f);
            // Chart geometry from the initial map size: the baseline sits 60 pixels above the
            // bottom, plus pixels per percent. For example, a map 384 pixels high gives a baseline
            // at 324 and 3.24 pixels per percent.
            graphX = picMap.Width;
            fTopGraph = picMap.Height - 60;
            percentGraph = fTopGraph / 100;
            // Full scale starts from the saved setting; MonitorNic and ChangeMaxSpeed later set
            // BytesPercent to match.
            maxspeed = Settings.Default.MAXSPEED;
            iconcollect.IconReady += new IconCollector.d_IconReady(iconcollect_IconReady);
            // Both handlers receive the same list. tup_NewItem forwards it to NewConnection
            // listeners, and tup_ConnectionEvent rebuilds the map tokens.
            tup.ConnectionEvent += new TcpUdpLinker.d_ConnectionEvent(tup_NewItem);
            tup.ConnectionEvent += new TcpUdpLinker.d_ConnectionEvent(tup_ConnectionEvent);
            LoadCountryControls();
        }

        /// <summary>
        /// passes the new connections on to whoever listens to NewConnection
        /// </summary>
        /// <param name="o"></param>
        private void tup_NewItem(object o)
        {
            // The payload is cast directly, so the event must carry a List of TCPUDPConnection or
            // the cast throws.
            List<TCPUDPConnection> conns = (List<TCPUDPConnection>)o;
            if (NewConnection != null)
            {
                NewConnection(conns);
            }
        }

        /// <summary>
        /// locates each connection and stores it as a token for drawing
        /// </summary>
        /// <param name="o"></param>
        private void tup_ConnectionEvent(object o)
        {
            List<TCPUDPConnection> conns = (List<TCPUDPConnection>)o;
            // Starting from an empty list means each event replaces the whole token set, and
            // connections no longer reported lose their dots.
            loco.Clear();
            foreach (TCPUDPConnection conn in conns)
            {
                if (conn.Remote != null)
                {
                    if (conn.Remote.Address.ToString() == IPAddress.Any.ToString())
                    {
                        TokenObj anyToken = new TokenObj();
                        anyToken.Loco = new Location();
                        anyToken.TcpT = conn;
                        anyToken.RemoteIP = conn.Remote.Address.ToString();
                        loco.Add(anyToken);
                    }
                    else
                    {
                        // Addresses the city lookup cannot resolve, through a null result or an
                        // exception, get no token and so no dot.
                        try
                        {
                            Location city = cm.getCity(conn.Remote.Address);
                            if (city != null)
                            {
                                TokenObj cityToken = new TokenObj();
                                cityToken.Loco = city;
                                cityToken.TcpT = conn;
                                cityToken.RemoteIP = conn.Remote.Address.ToString();
                                loco.Add(cityToken);
                            }
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    // Connections with no remote endpoint still get a token with an empty Location
                    // and no RemoteIP. Paint computes a hit rectangle for them but draws no dot.
                    TokenObj noRemoteToken = new TokenObj();
                    noRemoteToken.Loco = new Location();
                    noRemoteToken.TcpT = conn;
                    loco.Add(noRemoteToken);
                }
            }
            // Snapshot array sized to the token count and filled from loco; paint and the click
            // hit test iterate this array.
            drawnTokens = new TokenObj[loco.Count];
            loco.CopyTo(drawnTokens);
            try
            {
                // Invoke runs the repaint on the UI thread, and any exception it throws is
                // ignored.
                this.Invoke(new d_Refreshs(Refreshs));
            }
            catch (Exception) { }
        }

        private void Refreshs()
        {
            // Skips the repaint while the control is being disposed.
            if (this.Disposing)
                return;
            picMap.Refresh();
            pnlDetails.Refresh();
        }

        //======================================================================DRAW PICTURE BOX======================================
        private void picMap_Paint(object sender, PaintEventArgs e)
        {
            // Until LoadPaintArgs has run once, meaning MonitorNic has started and a tick has
            // passed, nothing is drawn, not even the scale or the tokens.
            if (pfRX == null)
            {
                return;
            }

            // DrawLines needs at least two points, so the chart series appear only once a second
            // sample exists.
            if (pfRX.Length > 1)
            {
                switch (grphType)
                {
                    case "Line Graph":
                        using (Pen pRX = new Pen(Settings.Default.RX1), pTX = new Pen(Settings.Default.TX1))
                        {
                            e.Graphics.DrawLines(pRX, pfRX);
                            e.Graphics.DrawLines(pTX, pfTX);
                        }
                        break;
                    case "Filled Graph":
                        // Each filled area starts at the right end of the baseline, runs through
                        // the sample points from newest to oldest, and closes back to the start.
                        // The oldest sample is zero, from the initial 0 in MonitorNic and from the
                        // reset on trimming, so the closing edge runs along the baseline.
                        GraphicsPath gp = new GraphicsPath(FillMode.Alternate);
                        gp.AddLines(new PointF[] { new PointF(Width, fTopGraph) });
                        gp.AddLines(pfRX);
                        gp.CloseFigure();
                        // RX is filled at alpha 150 and TX at 100, so both stay visible where they
                        // overlap.
                        Color clr = Color.FromArgb(150, Settings.Default.RX1.R, Settings.Default.RX1.G, Settings.Default.RX1.B);
                        sb.Color = clr;
                        e.Graphics.FillPath(sb, gp);
                        gp.Reset();
                        gp.AddLines(new PointF[] { new PointF(Width, fTopGraph) });
                        gp.AddLines(pfTX);
                        gp.CloseFigure();
                        clr = Color.FromArgb(100, Settings.Default.TX1.R, Settings.Default.TX1.G, Settings.Default.TX1.B);
                        sb.Color = clr;
                        e.Graphics.FillPath(sb, gp);
                        gp.Dispose();
                        break;
                    case "Scatter Graph":
                        // Switches between the first and second colour pair on every paint, so the
                        // scatter points flash once per repaint.
                        if (flashOn)
                        {
                            flashOn = false;
                            using (Pen pRX = new Pen(Settings.Default.RX1), pTX = new Pen(Settings.Default.TX1))
                            {
                                e.Graphics.DrawPath(pRX, gpRX);
                                e.Graphics.DrawPath(pTX, gpTX);
                            }
                        }
                        else
                        {
                            flashOn = true;
                            using (Pen pRX = new Pen(Settings.Default.RX2), pTX = new Pen(Settings.Default.TX2))
                            {
                                e.Graphics.DrawPath(pRX, gpRX);
                                e.Graphics.DrawPath(pTX, gpTX);
                            }
                        }
                        break;
                }
            }
            //draw 0 bps
            PointF p1 = new PointF(this.Width - 25, fTopGraph - 8);
            e.Graphics.DrawString("0bps", fnt, sbwhite, p1);

            //draw the maxspeed at the top
            float fMax = Convert.ToSingle(maxspeed) / 1000;
            if (fMax >= 1000)
            {
                fMax = fMax / 1000;
                string stt = fMax + "Mbps";
                SizeF s = e.Graphics.MeasureString(stt, fnt);
                e.Graphics.DrawString(stt, fnt, Brushes.Yellow, new PointF(this.Width - s.Width, 1));
            }
            else
            {
                string stt = fMax + "Kbps";
                SizeF s = e.Graphics.MeasureString(stt, fnt);
                e.Graphics.DrawString(stt, fnt, Brushes.Yellow, new PointF(this.Width - s.Width, 1));
            }
            //draw three quarter heigth
            float fthreequarter = ((fTopGraph / 4) - 8);
            float fthreequarterps = Convert.ToSingle(maxspeed) / 1000 * 0.75f;
            if (fthreequarterps >= 1000)
            {
                fthreequarterps = fthreequarterps / 1000;
                string stt = fthreequarterps + "Mbps";
                SizeF s = e.Graphics.MeasureString(stt, fnt);
                e.Graphics.DrawString(stt, fnt, Brushes.DeepPink, new PointF(this.Width - s.Width, fthreequarter));
            }
            else
            {
                string stt = fthreequarterps + "Kbps";
                SizeF s = e.Graphics.MeasureString(stt, fnt);
                e.Graphics.DrawString(stt, fnt, Brushes.DeepPink, new PointF(this.Width - s.Width, fthreequarter));
            }
            //draw half heigth
            float fhalf = ((fTopGraph / 2) - 8);
            float f2ps = Convert.ToSingle(maxspeed) / 1000 / 2;
            if (f2ps >= 1000)
            {
                f2ps = f2ps / 1000;
                string stt = f2ps + "Mbps";
                SizeF s = e.Graphics.MeasureString(stt, fnt);
                e.Graphics.DrawString(stt, fnt, sbwhite, new PointF(this.Width - s.Width, fhalf));
            }
            else
            {
                string stt = f2ps + "Kbps";
                SizeF s = e.Graphics.MeasureString(stt, fnt);
                e.Graphics.DrawString(stt, fnt, sbwhite, new PointF(this.Width - s.Width, fhalf));
            }
            //draw one quarter height
            float fquarter = ((fTopGraph - fTopGraph / 4) - 8);
            float fquarterps = Convert.ToSingle(maxspeed) / 1000 / 4;
            if (fquarterps >= 1000)
            {
                fquarterps = fquarterps / 1000;
                string stt = fquarterps + "Mbps";
                SizeF s = e.Graphics.MeasureString(stt, fnt);
                e.Graphics.DrawString(stt, fnt, sbgreen, new PointF(this.Width - s.Width, fquarter));
            }
            else
            {
                string stt = fquarterps + "Kbps";
                SizeF s = e.Graphics.MeasureString(stt, fnt);
                e.Graphics.DrawString(stt, fnt, sbgreen, new PointF(this.Width - s.Width, fquarter));
            }


            PointF srcdsc = new PointF(1, 1);
            // Interface description built by the timer tick, followed on the next line by the
            // weekday and time.
            e.Graphics.DrawString(nicDescription, fnt8, sbwhite, srcdsc);
            e.Graphics.DrawString(DateTime.Now.DayOfWeek.ToString() + ": " + DateTime.Now.ToLongTimeString(), fnt8, sbwhite, new PointF(1, 16));
            // Start of the row where any-address tokens are placed, 15 pixels above the details
            // panel; each token moves the next one 30 pixels right.
            double defx = 10;
            double defy = this.Height - pnlDetails.Height - 15;
            if (drawnTokens == null)
                return;
            foreach (TokenObj ltw in drawnTokens)
            {
                // Longitude and latitude map linearly onto the map: 360 degrees span the width and
                // 175 degrees the height, centred on the map middle.
                degreesY = Convert.ToSingle(picMap.Height) / 175;
                degreesX = Convert.ToSingle(picMap.Width) / 360;
                double centerX = picMap.Width / 2;
                double centerY = picMap.Height / 2;
                //we will take the positive equivilent of the degrees, then calculate them out in relation to the center.
                //dont forget to treat def x and def y as the correct point to center the drawing
                double dblX = ltw.Loco.longitude;
                double dblY = ltw.Loco.latitude;
                // Both branches below reduce to x = centerX + longitude * degreesX and y = centerY
                // - latitude * degreesY. For example, on a 721x384 map, longitude -74 and latitude
                // 40 give about (211, 104). The 10x10 rectangle stored on the token from this
                // point is what the click hit test compares against.
                double xx = 0;
                double yy = 0;
                //check which way we are gonna go in x direction
                if (dblX < 0)
                {
                    xx = centerX - Math.Abs(dblX) * degreesX;
                    //check which way we are going in y
                    if (dblY > 0)
                    {
                        yy = centerY - (Math.Abs(dblY) * degreesY);
                    }
                    else
                    {
                        yy = centerY + (Math.Abs(dblY) * degreesY);
                    }
                }//end of dblX > equal 0
                else
                {
                    xx = centerX + Math.Abs(dblX) * degreesX;
                    //check which way we are going in y
                    if (dblY > 0)
                    {
                        yy = centerY - (Math.Abs(dblY) * degreesY);
                    }
                    else
                    {
                        yy = centerY + (Math.Abs(dblY) * degreesY);
                    }
                }
                /*
                 * get the locations as point(clickable as well)
                 */
                ltw.Rect = new Rectangle((int)xx, (int)yy, 10, 10);
                // Dot colour comes from the per-state colour settings; a state not listed keeps
                // TCP_DEFAULT.
                Color cl = Settings.Default.TCP_DEFAULT;
                switch (ltw.TcpT.State)
                {
                    case "ESTAB":
                        cl = Settings.Default.TCP_ESTAB;
                        break;
                    case "CLOSE_WAIT":
                        cl = Settings.Default.TCP_CLOSE_WAIT;
                        break;
                    case "SYN_SENT":
                        cl = Settings.Default.TCP_SYN_SENT;
                        break;
                    case "TIME_WAIT":
                        cl = Settings.Default.TCP_TIME_WAIT;
                        break;
                    case "LISTEN":
                        cl = Settings.Default.TCP_LISTEN;
                        break;
                    case "LAST_ACK":
                        cl = Settings.Default.TCP_LAST_ACK;
                        break;
                    case "FIN_WAIT_1":
                        cl = Settings.Default.TCP_FIN_WAIT_1;
                        break;
                    case "FIN_WAIT_2":
                        cl = Settings.Default.TCP_FIN_WAIT_2;
                        break;
                    case "ACK":
                        cl = Settings.Default.TCP_ACK;
                        break;
                    case "SYN_RECEIVED":
                        cl = Settings.Default.TCP_SYN_RECEIVED;
                        break;
                    case "CLOSING":
                        cl = Settings.Default.TCP_CLOSING;
                        break;
                }

                sb.Color = cl;
                //>>>>>draw if its any address (((((thisis the any/listeners)
                if (ltw.TcpT.Remote != null)
                {
                    //lets sketch the any's or zero's
                    if (ltw.TcpT.Remote.Address.ToString() == IPAddress.Any.ToString())
                    {
                        // Listeners with an empty state are skipped, take no slot in the row and
                        // keep the projected rectangle. The others get a 20x20 rectangle at the
                        // row position.
                        if (ltw.TcpT.State != null & ltw.TcpT.State != "")
                        {
                            ltw.Rect = new Rectangle((int)defx, (int)defy, 20, 20);
                            // Dots shrink from 10 to 5 pixels only when both width and height are
                            // under 400.
                            if (this.Width < 400 & this.Height < 400)
                                e.Graphics.FillPie(sb, (int)defx, (int)defy, 5, 5, 0, 360);
                            else
                                e.Graphics.FillPie(sb, (int)defx, (int)defy, 10, 10, 0, 360);
                            defx += 30;
                        }
                    }
                    else
                    {
                        // The dot is drawn 5 pixels left of the hit rectangle;
                        // gatherConnectionInfo adds 5 to the mouse X to line the two up.
                        if (this.Width < 400 & this.Height < 400)
                            e.Graphics.FillPie(sb, (int)xx - 5, (int)yy, 5, 5, 0, 360);
                        else
                            e.Graphics.FillPie(sb, (int)xx - 5, (int)yy, 10, 10, 0, 360);
                    }
                }
                //>>>>>end of drawing - drawing complete.
            }
        }
        //=====================================================================END OF PICTURE BOX DRAW=================
        /// <summary>
        /// mouse move event for picturebox paint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picMap_MouseMove(object sender, MouseEventArgs e)
        {
            mousePoint = new Point(e.X, e.Y);
        }
        /// <summary>
        /// called from separate thread to find the connection under the mouse; its details are set on the UI thread
        /// </summary>
        private void gatherConnectionInfo()
        {

            // Shifts the probe 5 pixels right to match the dots drawn 5 pixels left of their
            // rectangles. The first token in array order whose rectangle meets the 1x1 probe wins.
            int mx = mousePoint.X + 5;
            int my = mousePoint.Y;
            Rectangle mouseclick = new Rectangle(mx, my, 1, 1);
            foreach (TokenObj t in drawnTokens)
            {
                Rectangle r = t.Rect;
                if (r.IntersectsWith(mouseclick))
                {
                    Showtoken = t;
                    // Invoke blocks this worker until setDetails has run on the UI thread.
                    this.Invoke(new d_SetDetails(setDetails));
                    break;
                }
            }
        }
        private void setDetails()
        {
            // Lets the next popup through tCountryTip_Popup.
            showBalloon = true;
            string PureProcessName = Showtoken.TcpT.ProcessName;
            // Two leading blank lines leave room for the flag and icon that tCountryTip_Draw
            // paints at the top.
            ttiptext = "\r\n\r\n";
            ttiptext += "Process: " + PureProcessName + " - PID: " + Showtoken.TcpT.PID + "\r\n";
            String strCountryName = Showtoken.Loco.countryName;
            if (strCountryName != null)
            {
                ttiptext += "Country: " + strCountryName + "\r\n";
            }
            String strCity = "City: Not Found";
            if (Showtoken.Loco.city != null)
            {
                strCity = "City: " + Showtoken.Loco.city;
            }
            if (strCity != "" & strCity != null)
            {
                ttiptext += strCity + "\r\n";
            }
            else
            {
                ttiptext += "City: Not Found\r\n";
            }
            if (Showtoken.Loco.region != null) { ttiptext += "Region: " + Showtoken.Loco.region + "\r\n"; }
            ttiptext += "Longtitude: " + Showtoken.Loco.longitude + "\r\n";
            ttiptext += "Latitude: " + Showtoken.Loco.latitude + "\r\n";
            // An area code of 0 is treated as absent and left out.
            if (Showtoken.Loco.area_code != 0) { ttiptext += "Area Code: " + Showtoken.Loco.area_code + "\r\n"; }
            String strProtocol = Showtoken.TcpT.Protocol.ToString();
            ttiptext += "Protocol: " + strProtocol + "\r\n";
            String strLocal = Showtoken.TcpT.LocalAddress;
            ttiptext += "Local: " + strLocal + "\r\n";
            lblWhois.Text = "Whois";
            // A flag is looked up only when a country name is present; otherwise flag stays null
            // from ClearDetails.
            if (strCountryName != null)
            {
                setFlag();
            }
            if (Showtoken.RemoteIP != "")
            {
                ttiptext += "Remote IP: " + Showtoken.RemoteIP + "\r\n";
            }

            // The popup is not shown here; it appears only after this lookup ends with the icon
            // collector raising IconReady.
            ThreadStart ts = new ThreadStart(getAppIcon);
            Thread trd = new Thread(ts);
            trd.Start();
        }

        #region flag images
        private void setFlag()
        {
            // The code is lower-cased to match resource names. in, as, do and is are C# keywords,
            // and for these codes the resource names carry a leading underscore.
            String countrycode = Showtoken.Loco.countryCode.ToLower();
            if (countrycode == "in") { countrycode = "_in"; }
            else if (countrycode == "as") { countrycode = "_as"; }
            else if (countrycode == "do") { countrycode = "_do"; }
            else if (countrycode == "is") { countrycode = "_is"; }

            // GetObject returns null for a code with no matching resource, and then no flag is
            // drawn.
            flag = (Image)Properties.Resources.ResourceManager.GetObject(countrycode);

        }
        #endregion

        public bool VISIBLEONSTART
        {
            // Reads the VISSTART setting on each access.
            get { return Properties.Settings.Default.VISSTART; }
        }

        #region Application icon

        /// <summary>
        /// Thread entry that passes the executable path, possibly empty, to the icon collector.
        /// </summary>
        private void iconCollected(object o)
        {
            String file = (String)o;
            iconcollect.GetIcon(file);
        }
        /// <summary>
        /// Finds the selected token's process by PID and hands its executable path to the collector
        /// on a further thread. Every path through the method starts that thread, with an empty
        /// path when no file is known.
        /// </summary>
        private void getAppIcon()
        {

            ParameterizedThreadStart pt = new ParameterizedThreadStart(iconCollected);
            Thread tx = new Thread(pt);

            String strFullProccName = "";

            Process ps = null;
            Process[] pos = Process.GetProcesses();
            // Scans every process without stopping, so the last match wins; if none matches, ps
            // stays null.
            for (int ix = 0; ix < pos.Length; ix++)
            {
                if (pos[ix].Id == Showtoken.TcpT.PID)
                {
                    ps = pos[ix];
                }
            }

            if (ps == null)
            {
                tx.Start(strFullProccName);
                return;
            }
            else
            {
                // PID 0 is not looked up and gets an empty path.
                if (ps.Id == 0)
                {
                    tx.Start(strFullProccName);
                    return;
                }
            }

            // MainModule throws Win32Exception for processes this one cannot inspect, and the path
            // then stays empty.
            try
            {
                if (ps.MainModule != null)
                {
                    strFullProccName = ps.MainModule.FileName;
                }

            }
            catch (Win32Exception) { }

            tx.Start(strFullProccName);
        }
        /// <summary>
        /// Raised by the collector, which is called from a worker thread, so the popup is shown
        /// through Invoke. A null icon keeps the current one, which is the globe after
        /// ClearDetails.
        /// </summary>
        private void iconcollect_IconReady(Icon ico)
        {
            if (ico != null)
            {
                dico = ico;
            }
            this.Invoke(new d_Refresh(RefreshThis));
        }
        private void RefreshThis()
        {
            // OwnerDraw routes drawing to tCountryTip_Draw, which adds the flag and icon. The
            // popup appears 10 pixels right of and 20 pixels above the last mouse position, for up
            // to 30 seconds.
            tCountryTip.OwnerDraw = true;
            tCountryTip.Show(ttiptext, picMap, mousePoint.X + 10, mousePoint.Y - 20, 30000);
            this.Refresh();
        }
        public void ClearDetails()
        {
            // Resets the popup images so a new selection does not show the previous flag or icon.
            this.flag = null;
            this.dico = Properties.Resources.globe;
        }
        #endregion

        /// <summary>
        /// event that takes place when we click on the picturebox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picMap_Click(object sender, EventArgs e)
        {
            // The click handler already runs on the UI thread, so this repaints straight away.
            this.Invoke(new d_Refreshs(Refreshs));
            // Hides any open popup before a new hit test; while there are no tokens yet, the click
            // does nothing more.
            this.tCountryTip.Hide(picMap);
            if (drawnTokens == null)
                return;
            ClearDetails();
            // The hit test runs on a new thread for each click and reads mousePoint as the last
            // MouseMove left it.
            ThreadStart ts = new ThreadStart(gatherConnectionInfo);
            Thread go = new Thread(ts);
            go.Start();
        }
        /// <summary>
        /// here we specify the maximum upload speed for the network card.
        /// you are supposed to get this from the network card settings, i recommend you get it from There.
        /// </summary>
        /// <param name="bps"></param>
        public void ChangeMaxSpeed(long bps)
        {

            // 0 takes the NIC's own speed, 1 re-applies the saved MAXSPEED, and any other value is
            // used directly. For example, 10,000,000 bits per second is 1,250,000 bytes per second
            // at full scale, giving a BytesPercent of 0.00008.
            maxspeed = bps;
            if (maxspeed == 0)
            {
                // Needs ThisNic, so MonitorNic must already have run.
                maxspeed = ThisNic.Speed;
                BytesPercent = 100f / (Convert.ToSingle(ThisNic.Speed) / 8);
                bps = maxspeed;
            }
            else if (maxspeed == 1)
            {
                bps = Settings.Default.MAXSPEED;
                maxspeed = bps;
                BytesPercent = 100f / (Convert.ToSingle(Settings.Default.MAXSPEED) / 8);
            }
            else
            {
                BytesPercent = 100f / (Convert.ToSingle(maxspeed) / 8);
            }
            // The chosen speed is written back, so case 0 stores the NIC speed, and later loads
            // treat it as an explicit value.
            Settings.Default.MAXSPEED = bps;
            Settings.Default.Save();
            Settings.Default.Reload();
        }
        /// <summary>
        /// here we monitor the speed of our nic and display it in the picturebox.
        /// </summary>
        /// <param name="nic"></param>
        public void MonitorNic(NetworkInterface nic)
        {
            //clear our lists
            byteListRX.Clear();
            // Each list starts with a single 0 sample, which keeps the oldest chart point on the
            // baseline.
            byteListRX.Add(0);
            bytePercentagesRX.Clear();
            byteListTX.Clear();
            byteListTX.Add(0);
            bytePercentagesTX.Clear();
            //set the nic
            ThisNic = nic;
            // BytesPercent is the percentage that one byte in a tick adds: 100 divided by the full
            // scale in bytes. For example, 100,000,000 bits per second is 12,500,000 bytes, giving
            // 0.000008, so 1,250,000 bytes in a tick is 10%.
            if (Settings.Default.MAXSPEED > 0)
            {
                BytesPercent = 100f / (Convert.ToSingle(Settings.Default.MAXSPEED) / 8);
            }
            else
            {
                BytesPercent = 100f / (Convert.ToSingle(nic.Speed) / 8);
            }
            //get the total bytes since boot
            this.ipv4Stats = ThisNic.GetIPv4Statistics();
            // Setting the session start to the current interface totals makes the session counts
            // zero from this point.
            this.TotalbytesRec = ipv4Stats.BytesReceived;
            this.TotalbytesSen = ipv4Stats.BytesSent;
            this.SessStartbytesSen = TotalbytesSen;
            this.SessStartbytesRec = TotalbytesRec;
            // From here on, the 1000 ms timer drives tMonitor_Tick.
            tMonitor.Start();
        }

        /// <summary>
        /// Percentage of full scale received in the last tick.
        /// </summary>
        public float RXPercent
        {
            get
            {
                return pcntRXTot;
            }
        }

        public float TXPercent
        {
            get
            {
                return pcntTXTot;
            }
        }


        /// <summary>
        /// Chart colours are read live from settings, so the reload in TCPColorChange takes effect
        /// on the next paint.
        /// </summary>
        public Color ColorRX1
        {
            get
            {
                return Settings.Default.RX1;
            }
        }

        public Color ColorRX2
        {
            get
            {
                return Settings.Default.RX2;
            }
        }

        public Color ColorTX1
        {
            get
            {
                return Settings.Default.TX1;
            }
        }

        public Color ColorTX2
        {
            get
            {
                return Settings.Default.TX2;
            }
        }

        /// <summary>
        /// Here is where we compute the byte percentages based on the sReceived - lastReceived. this is an comparative way of drawingthe graph as every second is acomparison of the previous second.
        /// most charts use this form of drawing.
        /// </summary>
        private void tMonitor_Tick(object sender, EventArgs e)
        {
            // Re-reads the counters each tick; ThisNic must already be set by MonitorNic.
            this.ipv4Stats = ThisNic.GetIPv4Statistics();
            // The integer division happens before the conversion, so the speed shows in whole
            // Mbps; for example, 54,000,000 gives 54.
            float fConverted = Convert.ToSingle(ThisNic.Speed / 1000 / 1000);
            nicDescription = "Monitoring "
                + ThisNic.Description + " - Type: "
                + ThisNic.NetworkInterfaceType.ToString() + " - Speed: "
                + fConverted.ToString() + "Mbps - Status: "
                + ThisNic.OperationalStatus.ToString();
            //lasttick, assign last tick RX
            this.lasttickRX = TotalbytesRec;
            // The previous totals are kept before the new read, so tickRX and tickTX become the
            // bytes moved since the last tick. For example, totals of 1,000,000 then 1,250,000
            // give 250,000.
            this.lasttickTX = TotalbytesSen;
            //get total bytes
            this.TotalbytesRec = ipv4Stats.BytesReceived;
            this.TotalbytesSen = ipv4Stats.BytesSent;
            //this second minus last second
            tickRX = (TotalbytesRec - lasttickRX);
            tickTX = (TotalbytesSen - lasttickTX);

            //====calculate the interface total percentage
            this.pcntRXTot = Convert.ToSingle(tickRX) * BytesPercent;

            if (float.IsNegativeInfinity(pcntRXTot))
                pcntRXTot = 0;

            lblRXPercent.Text = "RX " + pcntRXTot.ToString() + " % ";

            this.pcntTXTot = BytesPercent * Convert.ToSingle(tickTX);

            lblTXPercent.Text = "TX " + pcntTXTot.ToString() + " % ";
            //=====
            //put those percentages in the rxtxmeter controls
            rxtxMeter1.Percent = pcntRXTot;
            rxtxMeter2.Percent = pcntTXTot;

            //add tick(increment i should say) to the bytelists
            byteListRX.Add(tickRX);
            byteListTX.Add(tickTX);
            // wdstretch only grows, so widening the control lengthens the history, but narrowing
            // it does not shorten it.
            if (this.Width / 5 > wdstretch)
            {
                wdstretch = this.Width / 5;
            }
            // Both lists gain one entry per tick and lose one here, so they stay the same length;
            // once a list exceeds wdstretch, the oldest sample drops.
            if (byteListRX.Count > wdstretch)
            {
                byteListRX.RemoveAt(0);
                byteListTX.RemoveAt(0);

                // In filled mode the new oldest sample is zeroed, so the filled shape closes along
                // the baseline.
                if (grphType == "Filled Graph")
                {
                    byteListRX[0] = 0;
                    byteListTX[0] = 0;
                }
            };

            // Percentages are recomputed for the whole history each tick, so a change to
            // BytesPercent rescales past samples too.
            bytePercentagesRX.Clear();
            bytePercentagesTX.Clear();
            //calculate the percentages of the bytelist and add to byte percentages
            foreach (long l in byteListRX)
            {
                bytePercentagesRX.Add(BytesPercent * Convert.ToSingle(l));
            }
            foreach (long l in byteListTX)
            {
                bytePercentagesTX.Add(BytesPercent * Convert.ToSingle(l));
            }

            // Per-second rates show in bytes on the labels and in KB (1024 bytes) in their
            // tooltips.
            float fRX = Convert.ToSingle(tickRX) / 1024;
            float fTX = Convert.ToSingle(tickTX) / 1024;
            lblRXps.Text = "RX " + tickRX.ToString() + " B";
            tTips.SetToolTip(lblRXps, "RX " + fRX.ToString() + " KB");
            lblTXps.Text = "TX " + tickTX.ToString() + " B";
            tTips.SetToolTip(lblTXps, "TX " + fTX.ToString() + " KB");
            //============DISPLAY OVERALL STATS========================================
            string RXTotal = "Total RX: ";
            string TXTotal = "Total TX: ";
            // Session counts are the current totals minus the totals taken at MonitorNic or at the
            // last reset.
            SessCurrentbytesRec = TotalbytesRec - SessStartbytesRec;
            string RXSession = "Session RX: ";
            SessCurrentbytesSen = TotalbytesSen - SessStartbytesSen;
            string TXSession = "Session TX: ";
            float fou = 0;
            // Units step by powers of 1024; for example, 5,368,709,120 bytes shows as 5 GB. A
            // DISPLAYBYTES value not listed leaves only the label prefixes.
            switch (Settings.Default.DISPLAYBYTES)
            {
                case "Bytes":
                    RXTotal += TotalbytesRec.ToString() + " B";
                    TXTotal += TotalbytesSen.ToString() + " B";
                    RXSession += SessCurrentbytesRec.ToString() + " B";
                    TXSession += SessCurrentbytesSen.ToString() + " B";
                    break;
                case "KB":
                    fou = TotalbytesRec / 1024f;
                    RXTotal += fou.ToString() + " KB";
                    fou = TotalbytesSen / 1024f;
                    TXTotal += fou.ToString() + " KB";
                    fou = SessCurrentbytesRec / 1024f;
                    RXSession += fou.ToString() + " KB";
                    fou = SessCurrentbytesSen / 1024f;
                    TXSession += fou.ToString() + " KB";
                    break;
                case "MB":
                    fou = TotalbytesRec / 1024f / 1024f;
                    RXTotal += fou.ToString() + " MB";
                    fou = TotalbytesSen / 1024f / 1024f;
                    TXTotal += fou.ToString() + " MB";
                    fou = SessCurrentbytesRec / 1024f / 1024f;
                    RXSession += fou.ToString() + " MB";
                    fou = SessCurrentbytesSen / 1024f / 1024f;
                    TXSession += fou.ToString() + " MB";
                    break;
                case "GB":
                    fou = TotalbytesRec / 1024f / 1024f / 1024f;
                    RXTotal += fou.ToString() + " GB";
                    fou = TotalbytesSen / 1024f / 1024f / 1024f;
                    TXTotal += fou.ToString() + " GB";
                    fou = SessCurrentbytesRec / 1024f / 1024f / 1024f;
                    RXSession += fou.ToString() + " GB";
                    fou = SessCurrentbytesSen / 1024f / 1024f / 1024f;
                    TXSession += fou.ToString() + " GB";
                    break;
                case "TB":
                    fou = TotalbytesRec / 1024f / 1024f / 1024f / 1024f;
                    RXTotal += fou.ToString() + " TB";
                    fou = TotalbytesSen / 1024f / 1024f / 1024f / 1024f;
                    TXTotal += fou.ToString() + " TB";
                    fou = SessCurrentbytesRec / 1024f / 1024f / 1024f / 1024f;
                    RXSession += fou.ToString() + " TB";
                    fou = SessCurrentbytesSen / 1024f / 1024f / 1024f / 1024f;
                    TXSession += fou.ToString() + " TB";
                    break;
            }
            this.lblRXTotal.Text = RXTotal;
            this.lblTXTot.Text = TXTotal;
            this.lblSessRX.Text = RXSession;
            this.lblSessTX.Text = TXSession;
            // Runs after the percentages are rebuilt and before the refreshes that paint from its
            // output.
            LoadPaintArgs();
            pnlDetails.Refresh();
            this.Refresh();
        }

        /// <summary>
        /// Here we load the co-ordinates for the paint event. each second it paints the chart from the end of the picturebox at the
        /// right, towards the left.
        /// </summary>
        private void LoadPaintArgs()
        {
            // The chart starts at the right edge and moves 5 pixels left per sample, newest first,
            // so the latest second sits at Width - 5.
            gpRX.Reset();
            gpTX.Reset();
            this.graphX = picMap.Width;
            this.pntsRXCurves = new List<PointF>();
            this.pntsTXCurves = new List<PointF>();
            PointF point;
            // per is pixels per percent from the current baseline; for example, a baseline of 324
            // and 50% give y = 324 - 162 = 162.
            float per = fTopGraph / 100;
            for (int i = bytePercentagesRX.Count; i > 0; i--)
            {
                graphX -= 5;
                point = new PointF(graphX, fTopGraph - (per * bytePercentagesRX[i - 1]));
                switch (grphType)
                {
                    case "Line Graph":
                        pntsRXCurves.Add(point);
                        point = new PointF(graphX, fTopGraph - (per * bytePercentagesTX[i - 1]));
                        pntsTXCurves.Add(point);
                        // The arrays are rebuilt on every pass, and the pass for the last sample
                        // leaves them holding every point.
                        pfRX = new PointF[bytePercentagesRX.Count];
                        pntsRXCurves.CopyTo(pfRX);
                        pfTX = new PointF[bytePercentagesTX.Count];
                        pntsTXCurves.CopyTo(pfTX);
                        break;
                    case "Filled Graph":
                        pntsRXCurves.Add(point);
                        point = new PointF(graphX, fTopGraph - (per * bytePercentagesTX[i - 1]));
                        pntsTXCurves.Add(point);
                        break;
                    case "Scatter Graph":
                        // Scatter mode adds one small square per sample to the paths that paint
                        // draws.
                        gpRX.AddRectangle(new RectangleF(point, new SizeF(2.5f, 2.5f)));
                        point = new PointF(graphX, fTopGraph - (per * bytePercentagesTX[i - 1]));
                        gpTX.AddRectangle(new RectangleF(point, new SizeF(1.5f, 2.5f)));
                        pfRX = new PointF[bytePercentagesRX.Count];
                        pntsRXCurves.CopyTo(pfRX);
                        pfTX = new PointF[bytePercentagesTX.Count];
                        pntsTXCurves.CopyTo(pfTX);
                        break;
                }
            }
            // Filled mode copies the points once, after the loop.
            if (grphType == "Filled Graph")
            {
                pfRX = new PointF[pntsRXCurves.Count];
                pntsRXCurves.CopyTo(pfRX);
                pfTX = new PointF[pntsTXCurves.Count];
                pntsTXCurves.CopyTo(pfTX);
            }
        }

        /// <summary>
        /// Bytes received in the last tick.
        /// </summary>
        public long LastRX
        {
            get
            {
                return tickRX;
            }
        }

        /// <summary>
        /// Bytes sent in the last tick.
        /// </summary>
        public long LastTX
        {
            get
            {
                return tickTX;
            }
        }
        /// <summary>
        /// paint event for panle details
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pnlDetails_Paint(object sender, PaintEventArgs e)
        {
            //we will draw its background so that it does not look so flat White

            e.Graphics.FillRectangle(lgb, pnlDetails.ClientRectangle);
        }
        private void connectionInfo1_Load(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Takes effect on the next tick, when LoadPaintArgs rebuilds the points for the new mode;
        /// the byte history is kept.
        /// </summary>
        public void SetGraphType(string p)
        {
            this.grphType = p;
        }

        /// <summary>
        /// Session counts restart from the current totals, and the labels show the bytes counted
        /// from here on the next tick.
        /// </summary>
        private void tsResRX_Click(object sender, EventArgs e)
        {
            this.SessStartbytesSen = TotalbytesSen;
            this.SessStartbytesRec = TotalbytesRec;
        }

        private void tCountryTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            // Draws the standard background, border and text, plus the process icon at (25,5) and
            // the flag at (5,5) over the blank lines setDetails leaves at the top.
            e.DrawBackground();
            e.DrawBorder();
            if (dico != null)
            {
                // Icons of zero size are not drawn.
                if (dico.Width != 0 & dico.Height != 0)
                    e.Graphics.DrawIcon(dico, new Rectangle(25, 5, 16, 16));
            }
            if (flag != null)
                e.Graphics.DrawImage(flag, 5, 5);
            e.DrawText(TextFormatFlags.ModifyString);
        }

        private void tCountryTip_Popup(object sender, PopupEventArgs e)
        {
            // Any popup not preceded by setDetails is cancelled, and the gate is cleared either
            // way.
            if (!showBalloon)
            {
                e.Cancel = true;
            }
            showBalloon = false;
        }
        //=====================================================EVENTS====================================
        private void lblWhois_Click(object sender, EventArgs e)
        {
            // A Whois window opens only after a token has been selected.
            if (this.Showtoken != null)
            {
                Whois wo = new Whois(Showtoken);
                wo.Show();
            }
        }
        private void LoadCountryControls()
        {
            // Both labels are children of picMap, so they sit over the map; picMap_Resize later
            // moves them to 30 pixels above the chart baseline.
            lblMap.Location = new Point(5, 283);
            lblMap.AutoSize = true;
            lblMap.Cursor = System.Windows.Forms.Cursors.Hand;
            lblMap.Font = new Font(lblMap.Font, FontStyle.Underline);
            lblMap.ForeColor = Color.White;
            lblMap.Click += new EventHandler(lblMap_Click);
            lblMap.BackColor = Color.Transparent;
            lblMap.Text = "Google Map";

            lblWhois.Location = new Point(70, 283);
            lblWhois.AutoSize = true;
            lblWhois.Cursor = System.Windows.Forms.Cursors.Hand;
            lblWhois.Font = new Font(lblWhois.Font, FontStyle.Underline);
            lblWhois.ForeColor = Color.White;
            lblWhois.Click += new EventHandler(lblWhois_Click);
            lblWhois.BackColor = Color.Transparent;
            lblWhois.Text = "Whois";

            this.picMap.Controls.Add(lblMap);
            this.picMap.Controls.Add(lblWhois);
        }
        private void lblMap_Click(object sender, EventArgs e)
        {
            // With no token selected, the map opens at latitude and longitude 0. Invariant culture
            // keeps a dot as the decimal separator in the query string.
            string lat = "0";
            string lon = "0";
            if (Showtoken != null)
            {
                lat = Showtoken.Loco.latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                lon = Showtoken.Loco.longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            GoogleMap gme = new GoogleMap("http://www.bandwidth-tools.example/bandwidth-monitor-vista/online-map.php?lat=" + lat + "&lng=" + lon);
            gme.Show();
        }

        /// <summary>
        /// the maximum speed used for the chart
        /// </summary>
        public long MaxSpeed
        {
            get { return maxspeed; }
        }

        private void picMap_Resize(object sender, EventArgs e)
        {
            // Recomputes the chart baseline for the new height; LoadPaintArgs derives its pixels
            // per percent from it on the next tick.
            fTopGraph = picMap.Height - 60;
            lblMap.Location = new Point(5, (int)fTopGraph - 30);
            lblWhois.Location = new Point(70, (int)fTopGraph - 30);
        }
        /// <summary>
        /// change tcp colors event handler, if the user changes the colours on the tcp state colors we need to reload them again, so here we have the slot for tcp color changes.
        /// we also change the map based on the colourscheme.
        /// </summary>
        public void TCPColorChange()
        {
            // Reload pulls the changed colours and map choice from the saved settings; paint reads
            // the colours from Settings each time.
            Properties.Settings.Default.Reload();
            this.rxtxMeter1.RXorTX = "RX";
            this.rxtxMeter2.RXorTX = "TX";
            if (Properties.Settings.Default.MAPIMAGE == "map_fade")
            {
                picMap.BackgroundImage = Properties.Resources.map_fade;
            }
            else
            {
                picMap.BackgroundImage = Properties.Resources.nsa_open;
            }
        }
    }
}
