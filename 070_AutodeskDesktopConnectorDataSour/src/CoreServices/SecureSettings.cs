/*
 * Adapts the add-in framework's secure settings provider to ISecureSettings by forwarding each
 * call, with its key, value and entropy bytes, unchanged. Nothing is cached or validated in this
 * class.
 */
namespace Autodesk.DesktopConnector.DataSources.API.CoreServices
{
    internal class SecureSettings : ISecureSettings
    {
        #region Constructor

        internal SecureSettings(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISecureSettingsProvider settings)
        {
            _settings = settings;
        }

        #endregion

        private readonly Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISecureSettingsProvider _settings;

        public void AddOrUpdate(string key, string value, byte[] entropy)
        {
            _settings.AddOrUpdate(key, value, entropy);
        }

        public string GetValue(string key, byte[] entropy)
        {
            return _settings.GetValue(key, entropy);
        }
    }
}
