using System;
using Autodesk.Common.IO;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Finds (or makes) the native namespace extension DLLs of a drive.
    /// </summary>
    public interface IShellNamespaceExtensionLocator
    {
        ShellNamespaceExtensionInfo LocateNamespaceExtensions(Guid driveId, string driveName, FilePath driveIconPath);
    }
}
