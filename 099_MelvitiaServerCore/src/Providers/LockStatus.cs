/*
 * Couples a provider's lock status with the CoreItem it belongs to. The constructor passes the
 * item to Check.IsNotNull, while the lock status is stored as given.
 */
using Autodesk.Extensions;

namespace Melvitia.Server.Core.Providers
{
    internal class LockStatus
    {
        public AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus ProviderLockStatus { get; }

        public CoreItem CoreItem { get; }

        internal LockStatus(AddInFramework.DataSourceProviders.HostViews.V1500.LockStatus lockStatus, CoreItem coreItem)
        {
            Check.IsNotNull(coreItem, nameof(coreItem));
            ProviderLockStatus = lockStatus;
            CoreItem = coreItem;
        }
    }
}
