using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.VirtualFileSystem.Shell.ShellNotifications
{
    /// <summary>
    /// Hands each notification to the shell at once (flushed), so Explorer has applied it before the
    /// next one is sent.
    /// </summary>
    internal sealed class NativeShellNotificationSender : INativeShellNotificationSender
    {
        public void Send(SHCNE eventId, ShellItemIdList idList1, ShellItemIdList? idList2 = null)
        {
            if (idList2 is null)
            {
                callback.ShellBoost.Core.Utilities.ShellUtilities.ChangeNotify(eventId, SHCNF.SHCNF_IDLIST | SHCNF.SHCNF_FLUSH, idList1);
            }
            else
            {
                callback.ShellBoost.Core.Utilities.ShellUtilities.ChangeNotify(eventId, SHCNF.SHCNF_IDLIST | SHCNF.SHCNF_FLUSH, idList1, idList2);
            }
        }
    }
}
