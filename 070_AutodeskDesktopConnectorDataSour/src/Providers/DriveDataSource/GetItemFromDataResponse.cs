namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents a result of translating a formatted piece of data into an Item.
    /// </summary>
    public class GetItemFromDataResponse
    {
        /// <summary>
        /// Ctor for <see cref="GetItemFromDataResponse"/> when the data format is supported.
        /// </summary>
        /// <param name="item">Item.</param>
        public GetItemFromDataResponse(Item item)
            : this(DataFormatStatus.Supported, item)
        {
        }

        /// <summary>
        /// Ctor for <see cref="GetItemFromDataResponse"/> when the data format is not supported.
        /// </summary>
        /// <param name="dataFormat">{<see cref="DataFormatStatus"/>} represents whether the data format is supported.</param>
        public GetItemFromDataResponse(DataFormatStatus dataFormat)
            : this(dataFormat, null)
        {
        }

        /// <summary>
        /// Kept internal so outside callers pair Supported with an item and any other status with a
        /// null item.
        /// </summary>
        internal GetItemFromDataResponse(DataFormatStatus dataFormat, Item item)
        {
            DataFormat = dataFormat;
            Item = item;
        }

        /// <summary>
        /// The item that was contained within the data.
        /// </summary>
        public Item Item { get; }

        /// <summary>
        /// Describes whether the data format is supported by the provider.
        /// </summary>
        public DataFormatStatus DataFormat { get; }

        /// <summary>
        /// Describes whether the data format is supported by the provider.
        /// </summary>
        public enum DataFormatStatus
        {
            Supported,
            NotSupported,
            /// <summary>
            /// Distinct from NotSupported; the provider recognises the format but cannot use this
            /// data.
            /// </summary>
            Incompatible
        }
    }
}
