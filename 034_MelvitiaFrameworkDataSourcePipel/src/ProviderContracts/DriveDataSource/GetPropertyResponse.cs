using System;
using System.Collections.Generic;
using System.Linq;

using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// The response object of item properties for the GetProperties method of IDriveDataSourceConnection.
    /// </summary>
    [Serializable]
    public struct GetPropertyResponse
    {
        /// <summary>
        /// Constructor for GetPropertyResponse.
        /// </summary>
        public GetPropertyResponse(PropertyValue[] itemProperties)
            : this()
        {
            // The provider may return the properties in any order, not necessarily the order they
            // were requested in.
            this.ItemProperties = itemProperties;
        }

        /// <summary>
        /// Collection of item properties. you can return these out of the order that you received them.
        /// </summary>
        public PropertyValue[] ItemProperties { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GetPropertyResponse))
            {
                return false;
            }

            GetPropertyResponse item = (GetPropertyResponse)obj;
            // The comparison is pairwise and in order, so identical properties returned in a
            // different order compare unequal.
            if (this.ItemProperties == null || item.ItemProperties == null)
            {
                return this.ItemProperties == item.ItemProperties;
            }

            return this.ItemProperties.SequenceEqual(item.ItemProperties);
        }

        /// <summary>
        /// See <see cref="IEquatable{GetPropertyResponse}.Equals(GetPropertyResponse)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(GetPropertyResponse item1, GetPropertyResponse item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{GetPropertyResponse}.Equals(GetPropertyResponse)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(GetPropertyResponse item1, GetPropertyResponse item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ItemProperties == null)
            {
                return 0;
            }

            return this.ItemProperties.Aggregate(17, (hash, property) => unchecked(hash * 31 + EqualityComparer<PropertyValue>.Default.GetHashCode(property)));
        }
    }
}
