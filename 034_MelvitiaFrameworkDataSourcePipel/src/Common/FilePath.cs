using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// Defines a file path.
    /// </summary>
    [Serializable]
    public struct FilePath
    {
        /// <summary>
        /// Represents a file path.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Constructs a new instance of the path structure with the specified parameters.
        /// </summary>
        /// <param name="value">The file path value.</param>
        public FilePath( string value )
        {
            // No Equals override, so comparison uses default field-wise struct comparison on
            // Value.
            Value = value;
        }
    }
}
