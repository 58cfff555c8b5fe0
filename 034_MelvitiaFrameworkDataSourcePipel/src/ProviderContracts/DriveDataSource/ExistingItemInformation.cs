using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// A struct holding data needed to check if an item exists.
    /// </summary>
    [Serializable]
    public struct ExistingItemInformation
    {
        /// <summary>
        /// Constructor of ExistingItemInformation.
        /// </summary>
        public ExistingItemInformation(ItemExistence existence, string idIfExists)
            : this()
        {
            // IdIfExists is expected to be filled only when Existence reports that the item
            // exists.
            this.Existence = existence;
            this.IdIfExists = idIfExists;
        }

        /// <summary>
        /// The existance status.
        /// </summary>
        public ItemExistence Existence { get; set; }

        /// <summary>
        /// Item ID of existing item.
        /// </summary>
        public string IdIfExists { get; set; }
    }
}
