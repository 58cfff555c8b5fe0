namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// Namespace constants to use in the AddInSideAdapters and HostSideAdapters attributes in all interface defintions and all implementations.
    /// A string as attribute parameter is easier to handle than a specific type.
    /// </summary>
    internal static class ContractConstants
    {
        /// <summary>
        /// These strings must match the adapter and view namespaces exactly, because the pipeline
        /// attributes resolve them by name and a mismatch stops discovery.
        /// </summary>
        public const string HostViewNamespace       = "JALVIREX.AddInFramework.FileOperationProviders.HostViews";
        public const string HostAdapterNamespace    = "JALVIREX.AddInFramework.FileOperationProviders.HostAdapters";
        public const string ProviderAdapterNamespace= "JALVIREX.AddInFramework.FileOperationProviders.ProviderAdapters";
        public const string ProviderViewNamespace   = "JALVIREX.AddInFramework.FileOperationProviders.ProviderViews";
    }    
}
