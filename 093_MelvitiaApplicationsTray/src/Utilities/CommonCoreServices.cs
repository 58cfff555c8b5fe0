using System;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Exposes limited Melvitia functionality
    /// </summary>
    internal class CommonCoreServices : ICoreServices
    {
        private readonly ITrayNotification _trayNotifier;
        /// <summary>
        /// Neither dependency is checked for null here. A null notifier fails only when a balloon
        /// is shown.
        /// </summary>
        public ILogger Logger { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="CommonCoreServices" /> class.
        /// </summary>
        /// <param name="logger">Provides logging.</param>
        /// <param name="trayNotifier">Provides notifications.</param>
        public CommonCoreServices(ILogger logger, ITrayNotification trayNotifier)
        {
            Logger = logger;
            _trayNotifier = trayNotifier;
        }

        /// <summary>
        ///     Displays a balloon notification.
        /// </summary>
        /// <param name="title">The title or summary of the notification.</param>
        /// <param name="message">The message text.</param>
        /// <param name="iconType">Icon type to display.</param>
        public void ShowBalloonNotification(
            string title,
            string message,
            NotificationIcon iconType)
        {
            ToolTipIcon iconTypeMapped;
            switch(iconType)
            {
                case NotificationIcon.Error:
                    iconTypeMapped = ToolTipIcon.Error;
                    break;
                case NotificationIcon.Warning:
                    iconTypeMapped = ToolTipIcon.Warning;
                    break;
                case NotificationIcon.Info:
                    iconTypeMapped = ToolTipIcon.Information;
                    break;
                default:
                    // Only the three mapped icon types are accepted. Any other value throws before
                    // anything is shown.
                    throw new ArgumentOutOfRangeException(nameof(iconType));
            }

            // int.MaxValue is passed as the first argument of ShowBalloon.
            _trayNotifier.ShowBalloon(
                int.MaxValue,
                title,
                message,
                iconTypeMapped);
        }
    }
}
