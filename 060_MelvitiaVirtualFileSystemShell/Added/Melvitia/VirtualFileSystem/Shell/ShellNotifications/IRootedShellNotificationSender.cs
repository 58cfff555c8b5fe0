using Autodesk.Common.IO;
using callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.VirtualFileSystem.Shell.ShellNotifications
{
    /// <summary>Notifies the shell of a change to a path of the workspace, under the drive's root.</summary>
    internal interface IRootedShellNotificationSender
    {
        void Send(SHCNE eventId, FileSystemPath path, FileSystemPath? newPath = null);
    }
}
