using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for DownloadItem() response.
    /// </summary>
    [Serializable]
    public struct ItemDataResponse
    {
        /// <summary>
        /// Constructor for ItemDataResponse.
        /// </summary>
        public ItemDataResponse(DataFormatStatus dataFormat, ItemContract item)
            :this()
        {
            // DataFormat describes the form in which the item data was returned.
            this.Item = item;
            this.DataFormat = dataFormat;
        }

        /// <summary>
        /// Item  for ItemDataResponse.
        /// </summary>
        public ItemContract Item { get; set; }

        /// <summary>
        /// Data Format Status for ItemDataResponse.
        /// </summary>
        public DataFormatStatus DataFormat { get; set; }
    }
}
