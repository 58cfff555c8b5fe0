using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// Represents an external mapping to the internal workspace
    /// file system hierarchy.
    /// For example, an attachment:// path could map to
    /// a refernce path to avoid duplicate downloads in the 
    /// work file sytem view.
    /// </summary>
    [Serializable]
    public struct ExternalMapping
    {
        /// <summary>
        /// Gets the value of the source path
        /// on the external system.
        /// </summary>
        public string SourcePath { get; set; }

        /// <summary>
        /// Gets the workspace location
        /// of the mapping.
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// Constructs a new relative path
        /// instance with the specified argumetns.
        /// </summary>
        /// <param name="sourcePath">
        /// The external file system location
        /// being mapped from.
        /// </param>
        /// <param name="relativePath">
        /// The workspace location being mapped to.
        /// </param>
        public ExternalMapping(
            string sourcePath,
            string relativePath)
        {
            // Both paths are stored unchanged.
            SourcePath = sourcePath;
            this.RelativePath = relativePath;
        }

        #region Equality


        public override bool Equals(object obj)
        {
            if (!(obj is ExternalMapping))
                return false;

            ExternalMapping item = (ExternalMapping)obj;

            // Both paths must match exactly, with case-sensitive comparison. A null on either side
            // throws.
            return SourcePath.Equals(item.SourcePath) && RelativePath.Equals(item.RelativePath);
        }

        public static bool operator ==(ExternalMapping item1, ExternalMapping item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator !=(ExternalMapping item1, ExternalMapping item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// The sum of both path hashes is consistent with Equals, and unchecked overflow is
        /// harmless.
        /// </summary>
        public override int GetHashCode()
        {
            return RelativePath.GetHashCode() + SourcePath.GetHashCode();
        }

        #endregion
    }
}
