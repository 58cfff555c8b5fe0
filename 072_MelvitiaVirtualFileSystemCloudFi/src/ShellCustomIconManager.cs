/*
 * Gives a folder a custom Explorer icon by writing a desktop.ini that points at an icon file, and
 * removes the icon again by deleting that file. Every write, delete and attribute change goes
 * through the injected IFileSystemIgnoreTriggeredEvents. Existence checks and attribute reads call
 * System.IO directly.
 */
using System.Collections.Generic;
using System.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal class ShellCustomIconManager : IShellCustomIconManager
    {
        private readonly IFileSystemIgnoreTriggeredEvents _fileSystemIgnoreTriggeredEvents;

        public ShellCustomIconManager(IFileSystemIgnoreTriggeredEvents fileSystemIgnoreTriggeredEvents)
        {
            Check.IsNotNull(fileSystemIgnoreTriggeredEvents, nameof(fileSystemIgnoreTriggeredEvents));

            _fileSystemIgnoreTriggeredEvents = fileSystemIgnoreTriggeredEvents;
        }

        // Useful for a discussion of desktop.ini, `Folder.ico`, and hiding: https://superuser.com/a/1745698
        public void SetCustomFolderIcon(string folderPath, string iconPath)
        {
            // Checks run before any write, so a bad argument or a missing folder or icon throws
            // and leaves the disk untouched.
            Check.IsNotNullOrWhitespace(folderPath, nameof(folderPath));
            Check.IsNotNullOrWhitespace(iconPath, nameof(iconPath));

            if (!Directory.Exists(folderPath))
                throw new DirectoryNotFoundException("Folder not found : " + folderPath);

            if (!File.Exists(iconPath))
                throw new FileNotFoundException("Icon file not found : " + iconPath);

            var desktopIni = Path.Combine(folderPath, "desktop.ini");

            var lines = new List<string>
            {
                "[.ShellClassInfo]",
                "IconFile=" + iconPath,
                "IconIndex=0"
            };

            _fileSystemIgnoreTriggeredEvents.FileWriteAllLines(desktopIni, lines);
            // The attributes become Hidden and System only, replacing whatever desktop.ini had
            // before.
            _fileSystemIgnoreTriggeredEvents.SetAttributes(desktopIni, FileAttributes.Hidden | FileAttributes.System);
            // Explorer reads desktop.ini only in folders that carry the System attribute, so
            // without this step the icon is not shown; the folder's other attributes are
            // kept.
            _fileSystemIgnoreTriggeredEvents.SetAttributes(folderPath, File.GetAttributes(folderPath) | FileAttributes.System);
        }

        public void ResetFolderIcon(string folderPath)
        {
            Check.IsNotNullOrWhitespace(folderPath, nameof(folderPath));

            if (!Directory.Exists(folderPath))
                throw new DirectoryNotFoundException("Folder not found : " + folderPath);

            var desktopIni = Path.Combine(folderPath, "desktop.ini");

            // When no desktop.ini exists, nothing changes, even if the folder still has the System
            // attribute.
            if (File.Exists(desktopIni))
            {
                _fileSystemIgnoreTriggeredEvents.FileSafeDelete(desktopIni, false);

                var attributes = File.GetAttributes(folderPath);
                if ((attributes & FileAttributes.System) == FileAttributes.System)
                {
                    // Only the System bit is cleared, and the folder's other attributes are kept.
                    var newAttributes = attributes & ~FileAttributes.System;
                    _fileSystemIgnoreTriggeredEvents.SetAttributes(folderPath, newAttributes);
                }
            }
        }

        /// <summary>
        /// Any desktop.ini counts, even one this class did not write or one with no IconFile entry.
        /// </summary>
        public bool HasCustomIcon(string folderPath)
        {
            var desktopIni = Path.Combine(folderPath, "desktop.ini");
            return File.Exists(desktopIni);
        }
    }
}
