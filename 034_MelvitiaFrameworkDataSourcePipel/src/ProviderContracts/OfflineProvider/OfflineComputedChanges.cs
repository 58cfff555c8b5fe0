using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;


namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider
{
    /// <summary>
    /// The container object that is passed back when the plugin
    /// computes the changes that have been made offline.
    /// </summary>
    [Serializable]
    public struct OfflineComputedChanges
    {
        /// <summary>
        /// Instantiates an instance of OfflineComputedChanges.
        /// </summary>
        /// <param name="relativePaths">The relative paths that represent the changes that have been made.</param>
        /// <param name="relativeFoldersPaths">The relative paths of the folders.</param>
        /// <param name="exceptions">The exceptions that are thrown in the OfflineFileProvider.</param>
        public OfflineComputedChanges(RelativePath[] relativePaths, RelativePath[] relativeFoldersPaths, OfflineComputedChangeError[] exceptions)
            :this()
        {
            // A null path list is normalised to an empty array, so callers can enumerate
            // RelativePaths without a null check.
            RelativePaths = relativePaths ?? Array.Empty<RelativePath>();
            // A null folder list is normalised the same way, but Exceptions is kept exactly as
            // passed and may be null.
            RelativeFoldersPaths = relativeFoldersPaths ?? Array.Empty<RelativePath>();
            Exceptions = exceptions;
        }

        /// <summary>
        /// The offline change items that represent the changes that have been made.
        /// </summary>
        public RelativePath[] RelativePaths { get; private set; }

        /// <summary>
        /// The folders mounted to the local file system.
        /// </summary>
        public RelativePath[] RelativeFoldersPaths { get; private set; }

        /// <summary>
        /// The exceptions that have been thrown.
        /// </summary>
        public OfflineComputedChangeError[] Exceptions { get; private set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is OfflineComputedChanges))
            {
                return false;
            }

            OfflineComputedChanges item = (OfflineComputedChanges)obj;
            // Only the changed paths and the errors are compared element by element in order, so
            // RelativeFoldersPaths takes no part in equality.
            return this.RelativePaths.SequenceEqual(item.RelativePaths)
                && ((this.Exceptions == null || item.Exceptions == null)
                    ? this.Exceptions == item.Exceptions
                    : this.Exceptions.SequenceEqual(item.Exceptions));
        }

        /// <summary>
        /// See <see cref="IEquatable{FolderChangeItem}.Equals(FolderChangeItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(OfflineComputedChanges item1, OfflineComputedChanges item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{FolderChangeItem}.Equals(FolderChangeItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(OfflineComputedChanges item1, OfflineComputedChanges item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The null checks keep hashing working on a default-constructed struct, whose arrays
            // are all null.
            int changeItemsHash = (this.RelativePaths == null) ? 0 : this.RelativePaths.Aggregate(17, (h, p) => unchecked(h * 31 + EqualityComparer<RelativePath>.Default.GetHashCode(p)));
            int exceptionsHash = (this.Exceptions == null) ? 0 : this.Exceptions.Aggregate(17, (h, e) => unchecked(h * 31 + EqualityComparer<OfflineComputedChangeError>.Default.GetHashCode(e)));

            return unchecked(changeItemsHash + exceptionsHash);
        }
    }
}
