/*
 * Immutable holder of an icon's file path and its index within that file, exposed through the
 * shell icon interface.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.Applications.Tray.ShellBoost
{
    public class ShellIcon : IShellIcon
    {
        public ShellIcon(FilePath fullPath, int index)
        {
            FullPath = fullPath;
            Index = index;
        }

        public FilePath FullPath { get; }

        public int Index { get; }
    }
}
