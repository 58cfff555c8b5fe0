using System;
using System.Collections.Generic;
using System.Linq;

using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Return object of the DownloadTo method of the IItemDataProvider
    /// </summary>
    [Serializable]
    public struct DownloadResponse
    {
        /// <summary>
        /// Constructor for DownloadResponse.
        /// </summary>
        public DownloadResponse(KeyValuePair[] versionIdentityProperties)
            : this()
        {
            // Version identity is given as key/value pairs so that providers can describe versions
            // in their own terms.
            this.VersionIdentityProperties = versionIdentityProperties;
        }

        /// <summary>
        /// A non-user-friendly string displayed to the user indicating what the version is. This is something
        /// like a changelist number in Perforce.
        /// </summary>
        public KeyValuePair[] VersionIdentityProperties { get; private set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is DownloadResponse))
            {
                return false;
            }

            DownloadResponse item = (DownloadResponse)obj;
            // The pairs are compared in order, so the same properties listed in another order
            // count as unequal.
            if (this.VersionIdentityProperties == null || item.VersionIdentityProperties == null)
            {
                return this.VersionIdentityProperties == item.VersionIdentityProperties;
            }

            return this.VersionIdentityProperties.SequenceEqual(item.VersionIdentityProperties);
        }

        /// <summary>
        /// See <see cref="IEquatable{SubsetInfo}.Equals(SubsetInfo)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(DownloadResponse item1, DownloadResponse item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{SubsetInfo}.Equals(SubsetInfo)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(DownloadResponse item1, DownloadResponse item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            // A default-constructed response has a null array, and it hashes to 0.
            if (this.VersionIdentityProperties != null)
            {
                return this.VersionIdentityProperties.Aggregate(17, (h, p) => unchecked(h * 31 + EqualityComparer<KeyValuePair>.Default.GetHashCode(p)));
            }

            return 0;
        }
    }
}
