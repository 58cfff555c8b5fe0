using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge
{
    /// <summary>
    /// Type of bridge operation.
    /// </summary>
    [Serializable]
    public enum BridgeOperation
    {
        /// <summary>
        /// Bridge provider will be asked about whether an item should be uploaded to the source provider.
        /// </summary>
        Upload,
        /// <summary>
        /// Bridge provider will be asked for the local state of an item.
        /// </summary>
        GetLocalState
    }
}
