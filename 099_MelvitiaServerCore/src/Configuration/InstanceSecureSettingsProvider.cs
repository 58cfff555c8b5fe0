/*
 * Adapts an IDataSourceInstance to ISecureSettingsProvider, so a data source provider stores and
 * reads its secure values through the instance, which persists them in the secure settings file.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Configuration
{
    internal class InstanceSecureSettingsProvider : ISecureSettingsProvider
    {
        private readonly IDataSourceInstance _configInstance;

        public InstanceSecureSettingsProvider(IDataSourceInstance configInstance)
        {
            _configInstance = configInstance;
        }

        /// <summary>
        /// With no instance, writes are dropped and reads return null.
        /// </summary>
        public void AddOrUpdateEncryptedValue(string key, string value)
        {
            if (_configInstance == null)
            {
                return;
            }

            _configInstance.AddOrUpdateProviderSecureSetting(key, value);
        }

        public string GetEncryptedValue(string key)
        {
            if (_configInstance == null)
            {
                return null;
            }

            return _configInstance.GetProviderSecureSetting(key);
        }
    }
}
