using System.Linq;
using JALVIREX.Core.Configuration.Currencies;

namespace JALVIREX.Core.Extensions.Services
{
    /// <summary>The core's provider configuration with service contracts in and out.</summary>
    public class ConfigurationService : ServiceBase
    {
        public Service.Contracts.ProviderConfig[] GetAllProviders()
        {
            return FileOperationManager.Instance.Configuration.GetAllProviders().Result.Select(CurrencyConverter.ToProviderConfig).ToArray();
        }

        public Service.Contracts.ProviderPropertyConfig[] GetAllProviderProperties()
        {
            return FileOperationManager.Instance.Configuration.GetAllProviderProperties().Result.Select(CurrencyConverter.ToProviderPropertyConfig).ToArray();
        }

        /// <summary>None gives the public properties; GetAllPropertyDefinitions gives every property.</summary>
        public Service.Contracts.ProviderPropertyConfig[] GetProviderProperties(Service.Contracts.ProviderPropertyOptions option)
        {
            if (option == Service.Contracts.ProviderPropertyOptions.GetAllPropertyDefinitions)
            {
                return GetAllProviderProperties();
            }

            return FileOperationManager.Instance.Configuration.GetProviderProperties(PropertyOptions.Public).Result.Select(CurrencyConverter.ToProviderPropertyConfig).ToArray();
        }

        public bool UpdateProviderPropertyValue(byte[] propertyId, string value)
        {
            return FileOperationManager.Instance.Configuration.UpdateProviderPropertyValue(CurrencyExtensions.ToGuid(propertyId), value).Result;
        }

        public Service.Contracts.ProviderPropertyConfig GetProviderPropertyById(byte[] id)
        {
            var property = FileOperationManager.Instance.Configuration.GetProviderPropertyById(CurrencyExtensions.ToGuid(id)).Result;
            return property == null ? null : CurrencyConverter.ToProviderPropertyConfig(property);
        }

        public Service.Contracts.ProviderConfig GetProvidersById(byte[] id)
        {
            var provider = FileOperationManager.Instance.Configuration.GetProvidersById(CurrencyExtensions.ToGuid(id)).Result;
            return provider == null ? null : CurrencyConverter.ToProviderConfig(provider);
        }

        public bool UpdateProvider(Service.Contracts.ProviderConfig providerCfg)
        {
            return FileOperationManager.Instance.Configuration.UpdateProvider(CurrencyConverter.ToProviderCfg(providerCfg)).Result;
        }

        /// <summary>
        /// The file the core keeps its configuration in. The core keeps that path on an internal type
        /// (Configuration.File), which this assembly can't see.
        /// </summary>
        public string GetServerConfigurationFile()
        {
            throw new System.NotSupportedException("The core does not expose its configuration file to the service.");
        }

        public string GetServerLogPath()
        {
            return FileOperationManager.Instance.GetServerLogPath();
        }

        public string GetJalvirexVersion()
        {
            return FileOperationManager.Instance.Configuration.GetJalvirexVersion().Result;
        }
    }
}
