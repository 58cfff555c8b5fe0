using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Base implementation of bootstrap for a low level data source implementation</summary>
    public abstract class DriveDataSourceBootstrap : DriveDataSourceBootstrapBase, IOnlineDriveDataSource
    {
        /// <summary>
        /// Adds no behaviour; the bootstrap logic comes from the base class, and the interface
        /// marks this as an online drive data source.
        /// </summary>
        protected DriveDataSourceBootstrap() { }
    }
}
