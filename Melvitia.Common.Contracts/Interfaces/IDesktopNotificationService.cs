namespace Melvitia.Common.Contracts.Interfaces;

public interface IDesktopNotificationService
{
    void ShowNotification(DesktopNotificationProperties properties);

    void ShowNotification(DesktopNotificationType type, object[]? properties = null);
}
