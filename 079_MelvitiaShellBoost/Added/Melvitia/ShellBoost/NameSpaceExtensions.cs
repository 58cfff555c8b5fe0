using System;
using System.IO;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Autodesk.Common.IO;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Junction points of the shell: a file system folder whose desktop.ini names a namespace
    /// extension class (CLSID2), so that Explorer opens the folder through that extension.
    /// </summary>
    internal static class NameSpaceExtensions
    {
        /// <summary>
        /// Writes the folder's desktop.ini (hidden, system) with the class id and the info tip,
        /// and marks the folder read-only, which makes Explorer read its desktop.ini.
        /// </summary>
        public static void CreateNamespaceExtensionJunctionPoint(FolderPath folder, Guid classId, string infoTip)
        {
            string folderPath = folder;
            Directory.CreateDirectory(folderPath);

            string desktopIniPath = Path.Combine(folderPath, "desktop.ini");
            if (File.Exists(desktopIniPath))
            {
                File.SetAttributes(desktopIniPath, FileAttributes.Normal);
            }

            File.WriteAllText(desktopIniPath,
                "[.ShellClassInfo]\r\n" +
                "CLSID2=" + classId.ToString("B") + "\r\n" +
                "InfoTip=" + infoTip + "\r\n");
            File.SetAttributes(desktopIniPath, FileAttributes.Hidden | FileAttributes.System);

            File.SetAttributes(folderPath, File.GetAttributes(folderPath) | FileAttributes.ReadOnly);
        }
    }
}
