/*
 * Pairs two RelativePath values in a serializable struct. Both properties are get-only, so this
 * constructor is the only place they are set.
 */
using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// Defines a relationship of path's to each other.
    /// </summary>
    [Serializable]
    public struct RelativePathToRelativePath
    {
        public RelativePath Path1
        {
            get;
        }

        public RelativePath Path2
        {
            get;
        }

        public RelativePathToRelativePath(RelativePath path1, RelativePath path2)
        {
            // Path1 and Path2 keep the order of the arguments.
            Path1 = path1;
            Path2 = path2;
        }
    }
}
