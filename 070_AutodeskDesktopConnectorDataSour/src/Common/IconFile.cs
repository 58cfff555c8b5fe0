using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>
    /// The icon of an item: an icon file (and the index of the icon in it), or none, so that the
    /// host shows the system's icon for the item's type.
    /// </summary>
    public class IconFile
    {
        private IconFile(string fullPath, int? index)
        {
            FullPath = fullPath;
            Index = index;
        }

        internal IconFile(ProviderViews.IconFile iconFile)
            : this(iconFile.FullPath, iconFile.Index)
        {
        }

        public string FullPath { get; }

        public int? Index { get; }

        public static IconFile UseSystem() => new IconFile(string.Empty, null);

        public static IconFile FromFile(string fullPath) => new IconFile(fullPath, null);

        public static IconFile FromFile(string fullPath, int index) => new IconFile(fullPath, index);

        /// <summary>Writes the icon to &lt;iconCacheDirectory&gt;/&lt;name&gt;.ico and uses that file.</summary>
        public static IconFile FromByteArray(byte[] icon, string iconCacheDirectory, string name)
        {
            System.IO.Directory.CreateDirectory(iconCacheDirectory);
            var path = System.IO.Path.Combine(iconCacheDirectory, name + ".ico");
            System.IO.File.WriteAllBytes(path, icon);
            return FromFile(path);
        }

        internal ProviderViews.IconFile ToProviderView()
        {
            return new ProviderViews.IconFile(FullPath, Index);
        }
    }
}
