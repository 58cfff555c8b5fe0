using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// Item from a specific Hub.
    /// </summary>
    public class HubItem
    {
        /// <summary>
        /// Hub Datasource that has access to the item.
        /// </summary>
        public IHubDataSource HubDatasource { get; set; }

        /// <summary>
        /// Item within that Hub.
        /// </summary>
        public Item Item { get; set; }
    }
}
