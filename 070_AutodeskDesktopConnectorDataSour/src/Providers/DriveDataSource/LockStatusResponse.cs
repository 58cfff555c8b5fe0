/*
 * Wraps a set of lock statuses and converts them together for the add-in framework.
 */
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    public class LockStatusResponse
    {
        public LockStatusResponse(IEnumerable<LockStatus> status)
        {
            Status = status;
        }

        public IEnumerable<LockStatus> Status { get; set; }

        /// <summary>
        /// Maps members to AddInFramework.
        /// </summary>
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse ToProviderViews()
        {
            // A null Status passes null rather than an empty array, and one status holding a bad
            // availability value makes the whole conversion throw.
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse(
                Status?.Select(r => r.ToProviderViews()).ToArray());
        }
    }
}
