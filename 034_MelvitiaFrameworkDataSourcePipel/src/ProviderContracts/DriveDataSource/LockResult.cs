using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Result of the lock operation
    /// </summary>
    [Serializable]
    public enum LockResult
    {
        /// <summary>
        /// Indicates that the operation succeeded
        /// </summary>
        Success,

        /// <summary>
        /// Indicates that the item has been locked by another user
        /// </summary>
        FileLockedByAnotherUser,

        /// <summary>
        /// Indicates that the provider does not implement locking
        /// </summary>
        LockNotSupported,

        /// <summary>
        /// Indicates that a lock is required.
        /// </summary>
        LockRequired,

        /// <summary>
        /// Indicates a failure due to some other reasons
        /// </summary>
        Failure
    }
}
