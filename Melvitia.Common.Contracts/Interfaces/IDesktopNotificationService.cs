namespace Melvitia.Common.Contracts.Interfaces;

public interface IDesktopNotificationService
{
    void ShowNotification(DesktopNotificationProperties properties);
}
