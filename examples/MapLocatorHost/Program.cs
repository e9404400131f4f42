using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using BV_Map_Locator;

namespace MapLocatorHost
{
    /// <summary>
    /// hosts a MapLocator in a window and monitors the network card named by the first argument,
    /// else the first one that is up
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "MapLocator";
            form.ClientSize = new System.Drawing.Size(721, 384);
            MapLocator map = new MapLocator();
            map.Dock = DockStyle.Fill;
            form.Controls.Add(map);
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            NetworkInterface nic = args.Length > 0
                ? nics.First(n => n.Name == args[0])
                : nics.First(n => n.OperationalStatus == OperationalStatus.Up);
            map.MonitorNic(nic);
            Application.Run(form);
        }
    }
}
