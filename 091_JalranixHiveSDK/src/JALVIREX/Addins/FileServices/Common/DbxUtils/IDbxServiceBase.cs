using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Addins.FileServices.Common.DbxUtils
{
    /// <summary>
    /// A service that works on the shared DBX engine with the provider's property manager.
    /// </summary>
    public interface IDbxServiceBase
    {
        IProviderPropertyManager PropertyManagerInstance { get; }

        void UpdateInstance(IProviderPropertyManager propertyManagerInstance);
    }
}
