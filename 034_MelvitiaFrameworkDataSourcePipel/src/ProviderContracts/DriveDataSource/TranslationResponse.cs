using System;

using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// The response object for translation calls.
    /// </summary>
    [Serializable]
    public struct TranslationResponse
    {
        /// <summary>
        /// Constructor for TranslationResponse.
        /// </summary>
        public TranslationResponse(TranslationStatus status, FilePath localPath)
            : this()
        {
            // LocalPath is paired with Status, which says how the item relates to the local file
            // system.
            this.Status = status;
            this.LocalPath = localPath;
        }

        /// <summary>
        /// The status of the Item related to files system and Underlying Source tranlation contexts.
        /// </summary>
        public TranslationStatus Status { get; set; }

        /// <summary>
        /// Item Path on the local file system.
        /// </summary>
        public FilePath LocalPath { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TranslationResponse))
            {
                return false;
            }

            TranslationResponse item = (TranslationResponse)obj;
            // Status and LocalPath must both match for two responses to be equal.
            return this.Status.Equals(item.Status) && this.LocalPath.Equals(item.LocalPath);
        }

        /// <summary>
        /// See <see cref="IEquatable{TranslationResponse}.Equals(TranslationResponse)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(TranslationResponse item1, TranslationResponse item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{TranslationResponse}.Equals(TranslationResponse)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(TranslationResponse item1, TranslationResponse item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // The hashes of the two values are added together, so responses that are equal under
            // Equals also hash equally.
            return this.Status.GetHashCode() + this.LocalPath.GetHashCode();
        }
    }
}
