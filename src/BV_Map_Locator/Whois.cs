/*
 * Shows, in a read-only text window, the WHOIS answer for one connection's remote address. The
 * constructor takes the address from the token. When the address is missing, it writes a message
 * and nothing more happens, because OnLoad then starts no query. Otherwise OnLoad starts a
 * background thread running Query. Query sends the address over TCP to the configured server and
 * reads until the server closes. It then passes either the answer or an error message through
 * Invoke to ShowText on the UI thread.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BV_Map_Locator.Properties;

namespace BV_Map_Locator
{
    /// <summary>
    /// shows the WHOIS record (RFC 3912) of a connection's remote address, asked of the WHOISSERVER:WHOISPORT setting
    /// </summary>
    public partial class Whois : Form
    {
        private delegate void d_ShowText(string text);
        private string remoteip;

        public Whois(MapLocator.TokenObj token)
        {
            InitializeComponent();
            remoteip = token.RemoteIP;
            if (string.IsNullOrEmpty(remoteip))
            {
                this.Text = "Whois";
                txtWhois.Text = "This connection has no remote address.";
                return;
            }
            this.Text = "Whois - " + remoteip;
            txtWhois.Text = "Querying " + Settings.Default.WHOISSERVER + " for " + remoteip + "...";
        }

        /// <summary>
        /// the query starts once the window has its handle, so that its answer can be invoked onto it
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (string.IsNullOrEmpty(remoteip))
                return;
            // The thread is a background one, so a query that is still waiting does not keep the
            // process alive after the windows close.
            Thread trd = new Thread(new ThreadStart(Query));
            trd.IsBackground = true;
            trd.Start();
        }

        private void Query()
        {
            string answer;
            try
            {
                // Server and port are read from the per-user settings when the query runs, not
                // when the window is built.
                using (TcpClient client = new TcpClient(Settings.Default.WHOISSERVER, Settings.Default.WHOISPORT))
                using (NetworkStream ns = client.GetStream())
                {
                    byte[] query = Encoding.ASCII.GetBytes(remoteip + "\r\n");
                    ns.Write(query, 0, query.Length);
                    using (StreamReader sr = new StreamReader(ns, Encoding.UTF8))
                    {
                        // WHOIS servers close the connection after answering, so reading to the
                        // end collects the whole record; until then this thread blocks.
                        answer = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                answer = "Whois query to " + Settings.Default.WHOISSERVER + " failed: " + ex.Message;
            }
            try
            {
                // CRLF is first turned into LF, and then every LF into CRLF. This turns bare LF
                // into CRLF without doubling existing pairs, so "a\r\nb\nc" becomes "a\r\nb\r\nc",
                // which the multiline TextBox breaks into three lines.
                this.Invoke(new d_ShowText(ShowText), answer.Replace("\r\n", "\n").Replace("\n", "\r\n"));
            }
            catch (Exception) { } // the window was closed first
        }

        private void ShowText(string text)
        {
            txtWhois.Text = text;
        }
    }
}
