/*
 * Exposes the host's core services to the add-in through the host-view ICoreServices. Balloon
 * notifications are forwarded with their icon translated to the host's own enum. Logger is a
 * settable property, so the logger the add-in sees can be swapped after construction.
 */
using System;

using Autodesk.Extensions;

using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.AddIns.Host.Maf {

    internal class CoreServices<T> : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ICoreServices {

        #region Private fields

        private readonly Melvitia.Common.Contracts.Interfaces.ICoreServices _coreServices;

        #endregion Private fields

        #region Constructors

        internal CoreServices(T addInHost, Melvitia.Common.Contracts.Interfaces.ICoreServices coreServices, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger logger) {
            Check.IsNotNull(coreServices, nameof(coreServices));
            Check.IsNotNull(logger, nameof(logger));

            _coreServices = coreServices;
            // Settable because DataSourceConnectorFactory replaces it once the add-in has reported
            // its identity.
            Logger = logger;
        }

        #endregion Constructors

        #region Public methods

        public void ShowBalloonNotification(string title, string message, NotificationIcon iconType) {
            // Title and message pass through unchanged; only the icon is converted.
            _coreServices.ShowBalloonNotification(title, message, FromHostViews(iconType));
        }

        #endregion Public methods

        #region Public properties

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger Logger { get; set; }

        #endregion Public properties

        #region Private methods

        /// <summary>
        /// Maps each host-view icon to its host counterpart; Warning becomes Warn, and any value
        /// outside the four named ones throws ArgumentOutOfRangeException.
        /// </summary>
        private static Melvitia.Common.Contracts.Currency.NotificationIcon FromHostViews(NotificationIcon icon) {
            switch (icon) {
                case NotificationIcon.Info:
                    return Common.Contracts.Currency.NotificationIcon.Info;
                case NotificationIcon.None:
                    return Common.Contracts.Currency.NotificationIcon.None;
                case NotificationIcon.Warning:
                    return Common.Contracts.Currency.NotificationIcon.Warn;
                case NotificationIcon.Error:
                    return Common.Contracts.Currency.NotificationIcon.Error;
                default:
                    throw new ArgumentOutOfRangeException(nameof(icon));
            }
        }

        #endregion Private methods

    }

}
