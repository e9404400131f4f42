using System.Windows.Forms;

namespace BV_Map_Locator
{
    /// <summary>
    /// shows the online map of a connection's place in a browser
    /// </summary>
    public partial class GoogleMap : Form
    {
        public GoogleMap(string url)
        {
            InitializeComponent();
            this.Text = "Google Map - " + url;
            wbMap.Navigate(url);
        }
    }
}
