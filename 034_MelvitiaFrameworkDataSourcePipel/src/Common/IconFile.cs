using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// Represents an icon file, in addition to the full file,
    /// it stores the index of the icon since some files (.exe,.dll)
    /// might have more than one icon in them.
    /// </summary>
    [Serializable]
    public struct IconFile
    {
        /// <summary>
        /// The index of the data within the icon file,
        /// if the icon file is an .exe, or .dll
        /// </summary>
        public Nullable<int> Index { get; set; }

        /// <summary>
        /// The complete full path to the icon file
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// Constructs an IconFile instance.
        /// </summary>
        /// <param name="fullPath">The full path to the file.</param>
        /// <param name="index">The index to any icons within that said file.</param>
        public IconFile(
            string fullPath,
            Nullable<int> index)
        {
            // Index may be null, for a file that holds a single icon.
            this.FullPath = fullPath;
            this.Index = index;
        }

        #region Equality

        public override bool Equals(object obj)
        {
            if (!(obj is IconFile))
            {
                return false;
            }

            IconFile item = (IconFile)obj;

            // Both FullPath and Index must match. Two null indexes compare equal through
            // Nullable's Equals. A null FullPath throws.
            return (FullPath.Equals(item.FullPath) && Index.Equals(item.Index));
        }

        public static bool operator ==(IconFile item1, IconFile item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator !=(IconFile item1, IconFile item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// Hashes FullPath only. Equal values share a path, so this is consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return FullPath.GetHashCode();
        }

        #endregion
    }
}
