namespace BV_Map_Locator.Properties {
    using System.Drawing;

    /// <summary>
    /// Strongly-typed access to the control's images in Resources.resx (map backgrounds, menu image, default icon).
    /// The country flags are read by name through ResourceManager.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("BV_Map_Locator.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap nsa_open {
            get { return (Bitmap)ResourceManager.GetObject("nsa_open"); }
        }

        internal static Bitmap map_fade {
            get { return (Bitmap)ResourceManager.GetObject("map_fade"); }
        }

        internal static Bitmap idle {
            get { return (Bitmap)ResourceManager.GetObject("idle"); }
        }

        internal static Icon globe {
            get { return (Icon)ResourceManager.GetObject("globe"); }
        }
    }
}
