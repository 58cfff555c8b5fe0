using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge
{
    /// <summary>
    /// Possible local state of an item. The bridge provider will return one of these values depending on the upload status of that item.
    /// </summary>
    [Serializable]
    public enum LocalState
    {
        /// <summary>
        /// The item is new and should be uploaded.
        /// </summary>
        New,
        /// <summary>
        /// The item is a version of an item which is one or more versions behind that which exists in the source provider.
        /// </summary>
        Stale,
        /// <summary>
        /// The item is a modified version of an item which exists in the source provider.
        /// </summary>
        Modified,
        /// <summary>
        /// The item has already been uploaded.
        /// </summary>
        Cached,
        /// <summary>
        /// The item has not yet been uploaded.
        /// </summary>
        NotCached,
        /// <summary>
        /// The item is not in a valid state to allow an upload.
        /// </summary>
        Error,
        /// <summary>
        /// The item is in conflict with the item which exists in the source provider.
        /// </summary>
        Conflict,
        /// <summary>
        /// The bridge provider does not know about this item. The core will try the next bridge provider in the list.
        /// </summary>
        NotApplicable,
        /// <summary>
        /// The item is a folder that has an existing artifact (may be a file or a folder) with the same name but a different case.
        /// </summary>
        NonNewFolder
    }
}
