using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// Represents a relative path that is known to be a folder.
    /// This is typically seen during external file mapping operations
    /// such as Excel Services attachments.
    /// </summary>
    [Serializable]
    public struct FolderRelativePath
    {
        /// <summary>
        /// Gets the Relative Folder Path. using the / separater.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Constructs a new instance of the relative path specifying
        /// the instance path.  The path MUST NOT be an absolute path,
        /// and separaters MUST be of value /
        /// </summary>
        /// <param name="value">The relative folder path.</param>
        public FolderRelativePath( string value )
        {
            // Stored exactly as given. The rules in the summary, no absolute path and /
            // separators, are not enforced here.
            Value = value;
        }
    }
}
