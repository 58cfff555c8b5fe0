/*
 * Keeps the settings and drive notifier given at construction and passes the same two to every
 * ConnectivityManager it creates, so those managers share one stored connectivity state.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Server.Core.Providers;

namespace Melvitia.Server.Core {
    /// <summary>
    /// A Factory pattern class in charge of generating ConnectivityManager instances.
    /// </summary>
    internal sealed class ConnectivityManagerFactory : IConnectivityManagerFactory {
        private IUserSettings sessionSettings;
        private CreatableDriveNotifier creatableDriveNotifier;

        public ConnectivityManagerFactory(IUserSettings userSettings, CreatableDriveNotifier creatableDriveNotifier) {
            this.sessionSettings = userSettings;
            this.creatableDriveNotifier = creatableDriveNotifier;
        }

        /// <summary>
        /// Null settings or notifier surface only here, as ArgumentNullException from the
        /// ConnectivityManager constructor; connectorLoader may be null.
        /// </summary>
        public IConnectivityManager Create(IDataSourceConnectorLoader? connectorLoader) {
            return new ConnectivityManager(sessionSettings, creatableDriveNotifier, connectorLoader);
        }
    }
}
