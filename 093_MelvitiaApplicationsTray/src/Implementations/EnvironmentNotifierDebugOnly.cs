/*
 * Shows a desktop notification naming the current single sign-on environment as a side effect of
 * construction, in DEBUG builds only.
 */
using System.Diagnostics;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class EnvironmentNotifierDebugOnly
    {
        public EnvironmentNotifierDebugOnly(IEnvironmentProvider environmentProvider, IDesktopNotificationService desktopNotificationService)
        {
            ShowEnvironmentNotification(environmentProvider, desktopNotificationService);
        }

        /// <summary>
        /// Conditional means that in builds without DEBUG the constructor does nothing and both
        /// dependencies go unused.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ShowEnvironmentNotification(IEnvironmentProvider environmentProvider, IDesktopNotificationService desktopNotificationService)
        {
            DesktopNotificationServiceUtils.ShowNotification(desktopNotificationService, "Single Sign-On Environment:", $"{environmentProvider.Environment}");
        }
    }
}
