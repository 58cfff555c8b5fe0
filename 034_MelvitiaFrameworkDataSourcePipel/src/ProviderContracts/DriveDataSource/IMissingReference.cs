using System;
using System.Linq;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Struct for missing references.
    /// </summary>
    [Serializable]
    public struct MissingReference
    {
        /// <summary>
        /// Constructor for MissingReference.
        /// </summary>
        public MissingReference(string parentItemId, FilePath missingChildPath, string referenceId)
            : this()
        {
            // The child is known only by path here, because no item could be found for it.
            this.ParentItemId = parentItemId;
            this.MissingChildPath = missingChildPath;
            this.ReferenceId = referenceId;
        }

        /// <summary>
        /// ID of the item owning the reference.
        /// </summary>
        public string ParentItemId { get; set; }

        /// <summary>
        /// File Path of the child item
        /// </summary>
        public FilePath MissingChildPath { get; set; }

        /// <summary>
        /// ID that can be used later to get the referenced items.
        /// </summary>
        public string ReferenceId { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is MissingReference))
            {
                return false;
            }

            MissingReference item = (MissingReference)obj;
            // ParentItemId, MissingChildPath and ReferenceId must all match, and each must be
            // non-null on this instance.
            return this.ParentItemId.Equals(item.ParentItemId) &&
                this.MissingChildPath.Equals(item.MissingChildPath) && this.ReferenceId.Equals(item.ReferenceId);
        }

        /// <summary>
        /// See <see cref="IEquatable{MissingReference}.Equals(MissingReference)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(MissingReference item1, MissingReference item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{MissingReference}.Equals(MissingReference)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(MissingReference item1, MissingReference item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The three hashes are summed in the same fields used by Equals.
            return this.ParentItemId.GetHashCode() + this.MissingChildPath.GetHashCode() + this.ReferenceId.GetHashCode();
        }
    }

    /// <summary>
    /// An object that gets a reference to an individual provider's error.
    /// </summary>
    [Serializable]
    public struct GetReferenceError
    {
        /// <summary>
        /// Constructor for GetReferenceError.
        /// </summary>
        public GetReferenceError(string providerName, string fileName, string exception)
            : this()
        {
            // Exception is a string rather than an Exception object, so the error can be
            // serialized across the add-in boundary.
            this.ProviderName = providerName;
            this.FileName = fileName;
            this.Exception = exception;
        }

        /// <summary>
        /// Name of the provider that encountered the exception.
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        /// Filename the referenced item came from.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// String representiation of the exception encountered.
        /// </summary>
        public string Exception { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GetReferenceError))
            {
                return false;
            }

            GetReferenceError err = (GetReferenceError)obj;
            // The fields are joined with "-" into a single key. As a result, ("a-b","c","d") and
            // ("a","b-c","d") both give "a-b-c-d" and compare equal.
            string compare1 = this.ProviderName + "-"+this.FileName + "-"+this.Exception;
            string compare2 = err.ProviderName + "-" + err.FileName + "-" + err.Exception;
            // The comparison ignores case, so errors differing only in letter case are treated as
            // equal.
            return compare1.Equals(compare2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// See <see cref="IEquatable{GetReferenceError}.Equals(GetReferenceError)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(GetReferenceError item1, GetReferenceError item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{GetReferenceError}.Equals(GetReferenceError)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(GetReferenceError item1, GetReferenceError item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // Each field must be non-null here, and the hash uses ordinary string hashing of each
            // field separately.
            return this.ProviderName.GetHashCode() + this.FileName.GetHashCode() + this.Exception.GetHashCode();
        }
    }
}
