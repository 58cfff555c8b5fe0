namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    /// <summary>
    /// Sets up the provider context of a provider written on these views.
    /// </summary>
    public interface IProviderContextInitializationMaf
    {
        void SetFileOperationProviderConfiguration(IFileOperationProviderConfiguration fileOperationProviderConfiguration);

        void Initialize(JALVIREX.AddIns.Contracts.IConfigurationService addInConfigurationService);
    }
}
