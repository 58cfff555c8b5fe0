using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// The state of the lock
    /// </summary>
    [Serializable]
    public enum LockState
    {
        /// <summary>
        /// Indicates the provider does not support locking
        /// </summary>
        LockingNotSupported,

        /// <summary>
        /// Indicates the state of the lock is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// Indicates the file is not locked by any user
        /// </summary>
        NotLocked,

        /// <summary>
        /// Indicates the file is locked by the current user
        /// </summary>
        LockedByMe,

        /// <summary>
        /// Indicates the file is locked by some other user
        /// </summary>
        LockedByOther
    }
}
