/*
 * Adapts the add-in framework's settings provider to ISettings by forwarding each read and write,
 * with its key and value, unchanged. Nothing is cached or validated in this class.
 */
namespace Autodesk.DesktopConnector.DataSources.API.CoreServices
{
    internal class Settings : ISettings
    {
        #region Constructor

        internal Settings(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISettingsProvider settings)
        {
            _settings = settings;
        }

        #endregion

        private readonly Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ISettingsProvider _settings;

        public void AddOrUpdate(string key, string value)
        {
            _settings.AddOrUpdate(key, value);
        }

        public string GetValue(string key)
        {
            return _settings.GetValue(key);
        }
    }
}
