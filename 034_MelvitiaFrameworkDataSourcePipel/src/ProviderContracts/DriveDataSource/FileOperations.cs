using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Represents flags denoting file operations (move and/or copy).
    /// </summary>
    [Flags]
    public enum FileOperations
    {
        /// <summary>
        /// No operations.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// The move operation.
        /// </summary>
        Move = 0x01,

        /// <summary>
        /// The copy operation.
        /// </summary>
        Copy = 0x02
    }
}
