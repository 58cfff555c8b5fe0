namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// Defines the classification attribute of a <see cref="FileProperty"/>
    /// </summary>
    public enum ClassificationEnum {
        /// <summary>
        /// Defines that the <see cref="FileProperty"/> is of unknown origin
        /// </summary>
        None,
        /// <summary>
        /// Defines that the <see cref="FileProperty"/> is a standar property
        /// </summary>
        Standard,
        /// <summary>
        /// Defines that the <see cref="FileProperty"/> is a custom property
        /// </summary>
        Custom
    }
}
