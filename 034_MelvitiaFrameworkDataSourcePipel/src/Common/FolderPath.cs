using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// Defines a file folder path.
    /// </summary>
    [Serializable]
    public struct FolderPath
    {
        /// <summary>
        /// Represents a file folder path.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Constructs a new instance of this structure with the specified parameters.
        /// </summary>
        /// <param name="value">The folder path.</param>
        public FolderPath( string value )
        {
            // Stored as given. ProviderInitializationInformation.Equals compares this Value, a
            // null one equal only to another null one.
            Value = value;
        }
    }
}
