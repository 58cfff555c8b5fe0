/*
 * Shows desktop toast notifications. One overload builds a toast from explicit title, message and
 * attribution. The other overload maps a notification type to resource strings and then calls the
 * first overload.
 */
using Melvitia.Common.Contracts.Interfaces;
using static Melvitia.Applications.Tray.Properties.Resources;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class DesktopNotificationService : IDesktopNotificationService
    {
        public DesktopNotificationService(
            ICommonWindowsDotNetFrameworkFactory windowsFactory)
        {
            _windowsFactory = windowsFactory;
        }

        private ICommonWindowsDotNetFrameworkFactory _windowsFactory { get; }

        public void ShowNotification(DesktopNotificationProperties properties)
        {
            // A new toast builder is requested from the factory for each notification.
            ToastContentBuilderUtils.BuildAndShow(_windowsFactory.CreateToastContentBuilder(), properties.Title, properties.Message, properties.Attribution);
        }

        public void ShowNotification(DesktopNotificationType type, object[]? properties = null)
        {
            switch (type)
            {
                case DesktopNotificationType.MoveOrRenameToAnotherDrive:
                    ShowNotification(new DesktopNotificationProperties(
                        ErrorNotification_MoveBetweenSubs_Title,
                        ErrorNotification_MoveBetweenSubs_Body,
                        ErrorNotification_MoveBetweenSubs_Attribution));
                    break;
                default:
                    // Any type without a case above throws ArgumentOutOfRangeException, so each
                    // new DesktopNotificationType value needs its own case.
                    throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
