using System;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;


namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider
{
    /// <summary>
    /// Container for error that occurred during offline changes computation.
    /// </summary>
    [Serializable]
    public struct OfflineComputedChangeError
    {
        /// <summary>
        /// Instantiates an instance of OfflineComputedChangeError.
        /// </summary>
        /// <param name="relativePath">The relative path for which a processing error occurred while offline.</param>
        /// <param name="exception">The error that occurred while trying to process the offline change item while offline.</param>
        public OfflineComputedChangeError(RelativePath relativePath, Exception exception)
            : this()
        {
            // The constructor chains to this() so that every auto-property backing field is
            // assigned before the properties are set, as a struct constructor requires.
            RelativePath = relativePath;
            Exception = exception;
        }

        /// <summary>
        /// The item for which the processing exception occurred.
        /// </summary>
        public RelativePath RelativePath { get; private set; }

        /// <summary>
        /// The error detected while processing the offline change item.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any value that is not an OfflineComputedChangeError, including null, compares
            // unequal.
            if (!(obj is OfflineComputedChangeError))
            {
                return false;
            }

            OfflineComputedChangeError item = (OfflineComputedChangeError)obj;
            // Both the path and the exception take part in equality, and Exception must be
            // non-null on this instance for the comparison to run.
            return this.RelativePath.Equals(item.RelativePath) && this.Exception.Equals(item.Exception);
        }

        /// <summary>
        /// See <see cref="IEquatable{FolderChangeItem}.Equals(FolderChangeItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(OfflineComputedChangeError item1, OfflineComputedChangeError item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{FolderChangeItem}.Equals(FolderChangeItem)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(OfflineComputedChangeError item1, OfflineComputedChangeError item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            _ = this.RelativePath;
            int changeItemHash = this.RelativePath.GetHashCode();
            // A null Exception contributes 0, so an error with no exception hashes to the path's
            // hash alone.
            int exceptionHash = (this.Exception == null) ? 0 : this.Exception.GetHashCode();
            // The two hashes are combined by simple addition.
            return (changeItemHash + exceptionHash);
        }
    }
}
