namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// A provider during the configuration or during a get the file properties or
    /// update the file properties need to send and receive a unspecific set of properties
    /// for itself. So this enum defines the data type of these property.
    /// </summary>
    public enum PropertyDataType
    {
        /// <summary>
        /// The bool data type. E.g. use this property to let the provider search search
        /// for a specific file property type.
        /// </summary>
        Bool,

        /// <summary>
        /// The integer data type.
        /// </summary>
        Integer,
        
        /// <summary>
        /// The string data type.
        /// </summary>
        String
    }
}
