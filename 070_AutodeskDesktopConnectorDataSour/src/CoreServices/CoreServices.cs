using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices
{
    /// <summary>
    /// The host's services wrapped for a provider: its logger tagged with the provider's name, its
    /// settings (when the host gives them) and a sign-in service for the host's environment.
    /// </summary>
    internal class CoreServices : ICoreServices
    {
        internal CoreServices(ProviderViews.ICoreServices coreServices, string name, ProviderViews.ISettingsProvider settings,
            ProviderViews.ISecureSettingsProvider secureSettings, ProviderViews.SingleSignOnEnvironment environment,
            LoginStatusChangeNotifier loginStatusChangeNotifier)
            : this(coreServices, name, environment, loginStatusChangeNotifier)
        {
            Settings = settings == null ? null : new Settings(settings);
            SecureSettings = secureSettings == null ? null : new SecureSettings(secureSettings);
        }

        internal CoreServices(ProviderViews.ICoreServices coreServices, string name, ProviderViews.SingleSignOnEnvironment environment,
            LoginStatusChangeNotifier loginStatusChangeNotifier)
        {
            Logger = new Logger(name, coreServices?.Logger);
            SingleSignOnService = new IdSdkSingleSignOnService((SingleSignOnEnvironment)environment, loginStatusChangeNotifier);
        }

        public ILogger Logger { get; }

        public ISingleSignOnService SingleSignOnService { get; }

        public ISettings Settings { get; }

        public ISecureSettings SecureSettings { get; }
    }
}
