using System.Threading.Tasks;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    internal sealed partial class DesktopConnectorService
    {
        /// <summary>
        /// The counterpart of GoOffline: the callback lets the connectivity manager replace this
        /// service's data source manager while it is going online.
        /// </summary>
        public Task GoOnlineAsync(ExecutionContext executionContext)
        {
            return _facilities.ConnectivityManager.GoOnlineAsync(executionContext, this, _facilities, m_dataSourceManager,
                dsm => m_dataSourceManager = dsm, GetDataSources);
        }
    }
}
