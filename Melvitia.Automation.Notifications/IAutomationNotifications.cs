using Autodesk.Common.IO;

namespace Melvitia.Automation.Notifications
{
    /// <summary>Tells automation (tests driving the engine) what the drive did.</summary>
    public interface IAutomationNotifications
    {
        void SendImplicitLockObtainedNotification(FilePath path, ImplicitLockStatus status);

        void SendFileDehydratedNotification(FilePath path);
    }
}
