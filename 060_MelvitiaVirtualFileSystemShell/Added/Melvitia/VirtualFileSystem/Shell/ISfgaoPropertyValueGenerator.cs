using Melvitia.FileSystem.Common.Contracts;
using WindowsShell = callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal interface ISfgaoPropertyValueGenerator
    {
        WindowsShell.SFGAO GetForItem(IFileSystemObjectExtendedInformation info);
    }
}
