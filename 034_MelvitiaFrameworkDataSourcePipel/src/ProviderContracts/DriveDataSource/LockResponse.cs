using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for result of LockItem() call.
    /// </summary>
    [Serializable]
    public struct LockResponse
    {
        /// <summary>
        /// Constructor for LockStatus.
        /// </summary>
        public LockResponse(string itemId, LockResult result, string message)
            : this()
        {
            // ItemId ties this response back to the item the lock request was made for.
            this.ItemId = itemId;
            this.Result = result;
            this.Message = message;
        }
        
        /// <summary>
        /// Item Identifier for LockResponse.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Lock Result for LockResponse.
        /// </summary>
        public LockResult Result { get; set; }

        /// <summary>
        /// Message.
        /// </summary>
        public string Message { get; set; }
    }
}
