namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// The configuration and configuration service of the provider of this process, as the legacy services set and read them.
    /// </summary>
    internal sealed class ProviderContext
    {
        public static ProviderContext Instance { get; } = new ProviderContext();

        public IFileOperationProviderConfiguration FileOperationProviderConfiguration { get; private set; }

        public ConfigurationService ConfigurationService { get; private set; }

        public void SetFileOperationProviderConfiguration(IFileOperationProviderConfiguration configuration) => FileOperationProviderConfiguration = configuration;

        public void SetConfigurationService(ConfigurationService configurationService) => ConfigurationService = configurationService;
    }
}
