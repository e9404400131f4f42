/*
 * Extracts a file's associated icon, caches a 16×16 copy per path, and passes it to IconReady
 * subscribers before GetIcon returns.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BV_Map_Locator
{
    class IconCollector
    {
        
        #region Events
        public event d_IconReady IconReady;
        #endregion
        
        #region private vars
        /// <summary>
        /// Keys use the default case-sensitive comparer, so paths differing only in case get
        /// separate entries.
        /// </summary>
        private Dictionary<string, Icon> dicons = new Dictionary<string, Icon>();
        public delegate void d_IconReady(Icon ico);
        private string exeFile = "";
        #endregion
        
        #region internal methods
        private void onIconReady(Icon ico)
        {
            if (IconReady != null) { IconReady(ico); }
        }
        #endregion
        
        #region public methods
        public void GetIcon(string fileName)
        {
            exeFile = fileName;
            StartIconGet();
        }
        #endregion
        
        #region internal methods
        private void StartIconGet()
        {
            Icon ico16 = null;
            // An empty path skips the lookup and raises the event with null.
            if (exeFile != "")
            {
                if (!dicons.ContainsKey(exeFile))
                {
                    try
                    {
                        // If this throws, ico16 stays null, nothing is cached, and the next call
                        // for this path retries.
                        ico16 = Icon.ExtractAssociatedIcon(exeFile);
                        Icon newico = new Icon(ico16, new Size(16, 16));
                        dicons.Add(exeFile, newico);
                        // The full-size original is released once its resized copy exists.
                        ico16.Dispose();
                        ico16 = newico;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Every later request for this path gets this same shared instance.
                    ico16 = dicons[exeFile];
                }
            }
            onIconReady(ico16);
        }
        #endregion
    }
}
