namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// Describes how a provider instance may be shared across processes.
    /// </summary>
    public enum ProcessesType
    {
        /// <summary>
        /// A single provider instance is used.
        /// </summary>
        Single,

        /// <summary>
        /// A provider instance is used per instance.
        /// </summary>
        PerInstance
    }
}
