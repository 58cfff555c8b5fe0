using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>The providers' configuration and their settable properties.</summary>
    public interface IJalvirexConfigurationApi
    {
        ProviderConfig[] GetAllProviders();

        ProviderPropertyConfig[] GetProviderProperties(ProviderPropertyOptions option = ProviderPropertyOptions.None);

        bool UpdateProviderPropertyValue(byte[] propertyId, string value);
    }
}
