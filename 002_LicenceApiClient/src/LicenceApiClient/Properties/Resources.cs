/*
 * Creates one resource manager for the assembly's embedded resources on first access and reads the
 * bitmap ImageTwo from it by name.
 */
using System.Drawing;
using System.Resources;

namespace LicenceApiClient.Properties
{
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("LicenceApiClient.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap ImageTwo => (Bitmap)ResourceManager.GetObject("ImageTwo");
    }
}
