using Autodesk.Common.IO;
using MediatR;

namespace Melvitia.Automation.Notifications
{
    /// <summary>The implicit-lock state of a local file changed.</summary>
    public sealed class LocalFileLockStatusUpdated : INotification
    {
        public LocalFileLockStatusUpdated(FilePath filePath, ImplicitLockStatus lockStatus)
        {
            FilePath = filePath;
            LockStatus = lockStatus;
        }

        public FilePath FilePath { get; }

        public ImplicitLockStatus LockStatus { get; }
    }
}
