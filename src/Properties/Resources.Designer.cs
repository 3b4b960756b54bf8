using System.Resources;

namespace DBAdmin.Properties
{
    /// <summary>The images of Properties/Resources.resx (blank placeholders).</summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("VELVORA.DBAdmin.Properties.Resources", typeof(Resources).Assembly));

        internal static byte[] magnifier => (byte[])ResourceManager.GetObject(nameof(magnifier));
        internal static byte[] exclamation => (byte[])ResourceManager.GetObject(nameof(exclamation));
        internal static byte[] tick => (byte[])ResourceManager.GetObject(nameof(tick));
    }
}
