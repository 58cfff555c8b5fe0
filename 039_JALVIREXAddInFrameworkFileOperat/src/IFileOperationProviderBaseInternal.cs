namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    /// <summary>
    /// Defines the initialization operation that is used internally by provider base implementations.
    /// </summary>
    internal interface IFileOperationProviderBaseInternal
    {
        /// <summary>
        /// Initializes the provider with the given initialization context.
        /// </summary>
        /// <param name="initContext">Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.IInitializationContext.</param>
        void Initialize(IInitializationContext initContext);
    }
}
