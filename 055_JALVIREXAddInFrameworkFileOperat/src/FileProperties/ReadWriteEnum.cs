namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// Defines the read/write attribute of a <see cref="FileProperty"/>
    /// </summary>
    public enum ReadWriteEnum {
        /// <summary>
        /// Defines that the <see cref="FileProperty"/> will not be read or written
        /// </summary>
        None,
        /// <summary>
        /// Defines that the <see cref="FileProperty"/> will be read
        /// </summary>
        Read,
        /// <summary>
        /// Defines that the <see cref="FileProperty"/> will be read and written
        /// </summary>
        ReadAndWrite
    }
}
