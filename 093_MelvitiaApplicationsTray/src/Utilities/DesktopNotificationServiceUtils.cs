/*
 * Extension shorthand that wraps title, message and an optional attribution into
 * DesktopNotificationProperties before showing the notification.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    internal static class DesktopNotificationServiceUtils
    {
        public static void ShowNotification(this IDesktopNotificationService notificationService, string title, string message, string? attribution = null)
        {
            notificationService.ShowNotification(new DesktopNotificationProperties(title, message, attribution));
        }
    }
}
