using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Data format support status.
    /// </summary>
    [Serializable]
    public enum DataFormatStatus
    {
        /// <summary>
        /// The data format is supported.
        /// </summary>
        Supported,

        /// <summary>
        /// The data format is not supported.
        /// </summary>
        NotSupported,

        /// <summary>
        /// The data format is recognized, but not compatible.
        /// </summary>
        Incompatible
    }
}
