using JALVIREX.Core.Extensions.Services;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>Provider configuration of the core in this process.</summary>
    internal sealed class CoreConfigurationApi : IJalvirexConfigurationApi
    {
        private readonly ConfigurationService m_Service = new ConfigurationService();

        public ProviderConfig[] GetAllProviders() => m_Service.GetAllProviders();

        public ProviderPropertyConfig[] GetProviderProperties(ProviderPropertyOptions option = ProviderPropertyOptions.None) => m_Service.GetProviderProperties(option);

        public bool UpdateProviderPropertyValue(byte[] propertyId, string value) => m_Service.UpdateProviderPropertyValue(propertyId, value);
    }
}
