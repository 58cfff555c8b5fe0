using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using System.Linq;

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// Items from a specific Hub.
    /// </summary>
    public class HubItems
    {
        /// <summary>
        /// Hub Datasource that has access to the item.
        /// </summary>
        public IHubDataSource HubDatasource { get; set; }

        /// <summary>
        /// Items within that Hub.
        /// </summary>
        public Item[] Items { get; set; }
    }
}
