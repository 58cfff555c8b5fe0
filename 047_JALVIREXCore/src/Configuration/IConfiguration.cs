using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JALVIREX.Core.Configuration.Currencies;

namespace JALVIREX.Core.Configuration
{
    /// <summary>
    /// an interface through which all configuration data can be fetched.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets configuration file path.
        /// </summary>
        string File { get; }

        #region Provider Properties
        /// <summary>
        /// Gets provider property by its Id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<ProviderPropertyCfg> GetProviderPropertyById(Guid id);

        /// <summary>
        /// Gets all provider properties.
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<ProviderPropertyCfg>> GetAllProviderProperties();

        /// <summary>
        /// Gets provider properties which either readonly or public
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<ProviderPropertyCfg>> GetProviderProperties(PropertyOptions option);

        /// <summary>
        /// Updates provider property value.
        /// </summary>
        /// <param name="propertyId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        Task<bool> UpdateProviderPropertyValue(Guid propertyId, string value);

        /// <summary>
        /// Gets all already configured Providers.
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<ProviderCfg>> GetAllProviders();

        /// <summary>
        /// Gets a provider by its Id.
        /// </summary>
        /// <returns></returns>
        Task<ProviderCfg> GetProvidersById(Guid id);

        /// <summary>
        /// Updates an existing Provider.
        /// </summary>
        /// <param name="providerCfg"></param>
        /// <returns></returns>
        Task<bool> UpdateProvider(ProviderCfg providerCfg);
        #endregion

        /// <summary>
        /// Gets JALVIREX version.
        /// </summary>
        /// <returns></returns>
        Task<string> GetJalvirexVersion();
    }
}
