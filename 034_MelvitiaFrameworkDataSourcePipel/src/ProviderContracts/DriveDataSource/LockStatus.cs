using System;
using System.Collections.Generic;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for the results from getting the status of whether an item is locked in an underlying provider
    /// and the lock state, lock owner, and time of when it was locked.
    /// </summary>
    [Serializable]
    public struct LockStatus
    {
        /// <summary>
        /// Constructor for LockStatus
        /// </summary>
        public LockStatus(string itemId, LockState state, string lockOwner, DateTime lockTime, FeatureAvailability canLock, FeatureAvailability canUnlock, KeyValuePair[] exceptionProperties)
            :this()
        {
            // LockOwner and LockTime carry meaning only when State reports a lock; otherwise
            // LockTime stays at its default.
            this.ItemId = itemId;
            this.State = state;
            this.LockOwner = lockOwner;
            this.LockTime = lockTime;
            this.CanLock = canLock;
            this.CanUnlock = canUnlock;
            // ExceptionProperties carries error details for items whose status could not be read.
            this.ExceptionProperties = exceptionProperties;
        }

        /// <summary>
        /// Item identifier.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// the Lock State for a Status.
        /// </summary>
        public LockState State { get; set; }

        /// <summary>
        /// The Lock Owner, if the item is locked.
        /// </summary>
        public string LockOwner { get; set; }

        /// <summary>
        /// The time the item is locked,if the item is locked.
        /// </summary>
        public DateTime LockTime { get; set; }

        /// <summary>
        /// Feature availability that indicates whether the current user can lock the item.
        /// </summary>
        public FeatureAvailability CanLock { get; set; }

        /// <summary>
        /// Feature availability that indicates whether the current user can unlock the item.
        /// </summary>
        public FeatureAvailability CanUnlock { get; set; }

        /// <summary>
        /// Key Value pairs associated with lock status items that encountered an error..
        /// </summary>
        public KeyValuePair[] ExceptionProperties { get; set; }
    }
}
