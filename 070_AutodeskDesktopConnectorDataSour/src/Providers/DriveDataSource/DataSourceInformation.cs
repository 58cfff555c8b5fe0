using V1500 = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using System;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Datasource information, on a datasource instance level</summary>
    public class DataSourceInformation
    {
        /// <summary>Constructs an instance of the DataSourceInformation struct </summary>
        /// <param name="root">root</param>
        public DataSourceInformation(Item root) : this(root, null) { }

        /// <summary>Constructs an instance of the DataSourceInformation struct </summary>
        /// <param name="root">root</param>
        /// <param name="capabilities">capabilities</param>
        public DataSourceInformation(Item root, DataSourceCapabilities capabilities)
        {
            // Root is dereferenced both here and in ToProviderViews, so it is rejected up front.
            if (root == null) throw new ArgumentNullException("root");
            // Both a missing icon file and an empty path are rejected, since the root item must
            // carry an icon.
            if (root.IconFile == null || String.IsNullOrEmpty(root.IconFile.FullPath)) throw new ArgumentException("IconFile is null", "root");
            // Null capabilities fall back to the defaults, which keeps ToProviderViews from ever
            // seeing null.
            if (capabilities == null) capabilities = new DataSourceCapabilities();

            Root = root;
            Capabilities = capabilities;
        }

        /// <summary>The root item of the data store</summary>
        public Item Root { get; }

        /// <summary>The data source capabilities information</summary>
        public DataSourceCapabilities Capabilities { get; }

        internal V1500.DataSourceInformation ToProviderViews()
        {
            return new V1500.DataSourceInformation(Root.ToProviderViews(), Capabilities.ToProviderViews());
        }
    }
}
