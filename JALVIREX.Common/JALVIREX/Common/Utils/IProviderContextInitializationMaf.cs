using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Common.Utils
{
    /// <summary>Sets up the provider context of an add-in that the host reaches through the MAF pipeline.</summary>
    public interface IProviderContextInitializationMaf
    {
        void SetFileOperationProviderConfiguration(IFileOperationProviderConfiguration fileOperationProviderConfiguration);

        void Initialize(IConfigurationService addInConfigurationService);
    }
}
