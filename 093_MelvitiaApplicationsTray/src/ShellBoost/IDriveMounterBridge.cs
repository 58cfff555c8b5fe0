using System.Threading.Tasks;
using Melvitia.Common.Contracts.Shell.Interfaces;
using IDriveMounter = Melvitia.Common.Contracts.Shell.Interfaces.IDriveMounter;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.ShellBoost
{
    /// <summary>
    /// ShellBoost drive mounters only exists while some ShellBoost drive is mounted but VFS needs one from the beginning.
    /// This bridge tries to solve this dependency inversion.
    /// </summary>
    internal interface IDriveMounterBridge
    {
        /// <summary>
        /// Connects a shell mounter to the virtual file system mounter once it becomes available.
        /// </summary>
        Task ConnectToShellAsync(IDriveMounter shellMounter, IVirtualFileSystemMounter virtualFileSystemMounter);
    }
}
