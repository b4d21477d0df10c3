using System.Drawing;
using System.Resources;

namespace AldaLia.XarViewer.Properties
{
    /// <summary>
    /// The images of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("AldaLia.XarViewer.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        /// <summary>
        /// A blank placeholder for the quality mark logo.
        /// </summary>
        internal static Bitmap logo3_Keurmerk_RRS
        {
            get { return (Bitmap)ResourceManager.GetObject("logo3_Keurmerk_RRS"); }
        }
    }
}
