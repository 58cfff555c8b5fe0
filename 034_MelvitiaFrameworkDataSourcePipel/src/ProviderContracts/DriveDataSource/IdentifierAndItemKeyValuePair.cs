using System;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// A struct that holds an identifier and item contract pair.
    /// </summary>
    [Serializable]
    public struct IdentifierAndItemKeyValuePair
    {
        /// <summary>
        /// Constructor for IdentifierAndItemKeyValuePair..
        /// </summary>
        public IdentifierAndItemKeyValuePair(Identifier key, ItemContract  value)
            : this()
        {
            // Pairs an Identifier key with the ItemContract it resolves to.
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// Key for IdentifierAndItemKeyValuePair.
        /// </summary>
        public Identifier Key { get; set; }

        /// <summary>
        /// Value for  for IdentifierAndItemKeyValuePair.
        /// </summary>
        public ItemContract Value { get; set; }
    }
}
