using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Utils;
using ICoreServices = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// Implements the Core services for Add-Ins that require the host services.
    /// </summary>
    internal sealed class CoreServices : ICoreServices
    {
        private readonly ICoreProvider _provider;

        /// <summary>
        /// Provider-bound services. The logger tags provider exceptions with this provider's id and
        /// name.
        /// </summary>
        public CoreServices(ICoreProvider provider)
        {
            _provider = provider;
            Logger = new CoreLogger(Server.Core.Utils.Logging.Logger, provider);
        }

        /// <summary>
        /// This constructor can only be used to create the services for an Add-In Instance type.
        /// </summary>
        /// <param name="providerName">The provider name.</param>
        /// <param name="isForDsInstanceType">if set to <c>true</c> [is for ds instance type].</param>
        public CoreServices(string providerName, bool isForDsInstanceType)
        {
            // Logger to be used during creation of Provider Instance.
            Logger = new CoreLogger();
        }

        public void OnLoggedIn()
        {
            OnLoginStatusChanged(true);
        }

        /// <summary>
        /// Clears provider state and then refreshes every mounted drive. Facilities is reached
        /// without a null check, unlike the line before.
        /// </summary>
        public void OnLoggedOut()
        {
            OnLoginStatusChanged(false);
            _provider?.BounceOutOfDrive();
            _provider.Facilities.DriveMounter.RefreshAllDrives();
        }

        public ILogger Logger { get; set; }

        /// <summary>
        /// Unknown icon types fall back to an information balloon.
        /// </summary>
        public void ShowBalloonNotification(string title, string message, NotificationIcon iconType)
        {
            TrayNotifier.PostType notificationType;
            switch (iconType)
            {
                case NotificationIcon.Info:
                    notificationType = TrayNotifier.PostType.Information;
                    break;
                case NotificationIcon.Warning:
                    notificationType = TrayNotifier.PostType.Warning;
                    break;
                case NotificationIcon.Error:
                    notificationType = TrayNotifier.PostType.Error;
                    break;
                default:
                    notificationType = TrayNotifier.PostType.Information;
                    break;
            }
            TrayNotifier.ShowBalloon(message, notificationType, title);
        }

        private void OnLoginStatusChanged(bool isLoggedIn)
        {
            _provider.SingleSignOnLoginStatusChanged(new CoreExecutionContext(null), isLoggedIn);
        }
    }
}
