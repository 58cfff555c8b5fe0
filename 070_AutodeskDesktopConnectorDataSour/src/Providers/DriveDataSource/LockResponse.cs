/*
 * Holds the outcome of a lock request for one item and converts it to the add-in framework's lock
 * response. ToProviderViews maps each LockResult member by name onto the framework's enum, so the
 * two enums may differ in numeric values.
 */
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    public class LockResponse
    {
        public LockResponse(string itemId, LockResult result, string message)
        {
            this.ItemId = itemId;
            this.Result = result;
            this.Message = message;
        }

        public string ItemId { get; set; }

        public LockResult Result { get; set; }

        public string Message { get; set; }

        internal ProviderViews.LockResponse ToProviderViews()
        {
            // Failure is the starting value, so a Result that matches no case, such as an integer
            // cast to LockResult outside its members, is reported as Failure instead of throwing.
            var lockResult = ProviderViews.LockResult.Failure;
            switch (Result)
            {
                case LockResult.Success:
                    lockResult = ProviderViews.LockResult.Success;
                    break;

                case LockResult.Failure:
                    lockResult = ProviderViews.LockResult.Failure;
                    break;

                case LockResult.FileLockedByAnotherUser:
                    lockResult = ProviderViews.LockResult.FileLockedByAnotherUser;
                    break;

                case LockResult.LockNotSupported:
                    lockResult = ProviderViews.LockResult.LockNotSupported;
                    break;

                case LockResult.LockRequired:
                    lockResult = ProviderViews.LockResult.LockRequired;
                    break;
            }

            return new ProviderViews.LockResponse(this.ItemId, lockResult, Message);
        }
    }
}
