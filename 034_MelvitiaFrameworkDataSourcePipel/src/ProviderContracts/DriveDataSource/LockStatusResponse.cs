using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for result of DoesClientHaveLock() call.
    /// </summary>
    [Serializable]
    public struct LockStatusResponse
    {
        /// <summary>
        /// Constructor for LockStatusResponse.
        /// </summary>
        public LockStatusResponse(LockStatus[] status)
            : this()
        {
            // The array is stored as given and may hold one entry per queried item.
            this.Status = status;
        }

        /// <summary>
        /// The LockStatus containing all the necessary information.
        /// </summary>
        public LockStatus[] Status { get; set; }
    }
}
