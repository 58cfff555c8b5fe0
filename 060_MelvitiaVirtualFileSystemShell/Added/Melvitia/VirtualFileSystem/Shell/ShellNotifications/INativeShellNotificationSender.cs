using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.VirtualFileSystem.Shell.ShellNotifications
{
    /// <summary>Sends change notifications of absolute id lists to the shell.</summary>
    internal interface INativeShellNotificationSender
    {
        void Send(SHCNE eventId, ShellItemIdList idList1, ShellItemIdList? idList2 = null);
    }
}
