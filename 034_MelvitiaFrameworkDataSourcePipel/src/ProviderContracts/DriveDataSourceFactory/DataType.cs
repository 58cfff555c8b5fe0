namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Data types used in definitions.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Data types a definition can declare for its values.
        /// </summary>
        Boolean,
        DateTime,
        Decimal,
        ImageInfo,
        Long,
        String
    }
}
