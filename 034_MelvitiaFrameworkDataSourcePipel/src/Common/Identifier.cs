using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// Represents an opaque Id
    /// </summary>
    [Serializable]
    public struct Identifier
    {
        /// <summary>
        /// Gets the opaque ID in string format
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Initializes an instance of the identifier
        /// </summary>
        /// <param name="id">the ID</param>
        public Identifier( string id )
        {
            // Stored exactly as given.
            Id = id;
        }

        #region Equality

        public override bool Equals( object obj )
        {
            if(!( obj is Identifier ))
                return false;

            Identifier item = (Identifier)obj;

            // Case-sensitive comparison of the opaque id. A null Id throws.
            return Id.Equals(item.Id);
        }

        public static bool operator == (Identifier item1, Identifier item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator != (Identifier item1, Identifier item2)
        {
            return ! item1.Equals(item2);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}
