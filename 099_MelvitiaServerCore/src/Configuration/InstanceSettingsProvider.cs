/*
 * Adapts an IDataSourceInstance to ISettingsProvider, so provider settings are read from and
 * written through the instance, which DataSourceInstance saves to its file.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Configuration
{
    internal class InstanceSettingsProvider : ISettingsProvider
    {
        private IDataSourceInstance _configInstance;

        public InstanceSettingsProvider(IDataSourceInstance configInstance)
        {
            _configInstance = configInstance;
        }

        public void AddOrUpdate(string key, string value)
        {
            if (_configInstance == null)
            {
                return;
            }

            _configInstance.AddOrUpdateProviderSetting(key, value);
        }

        /// <summary>
        /// Returns an empty string when there is no instance, but null for a missing key when an
        /// instance exists.
        /// </summary>
        public string GetValue(string key)
        {
            if (_configInstance == null)
            {
                return "";
            }

            return _configInstance.GetProviderSetting(key);
        }
    }
}
