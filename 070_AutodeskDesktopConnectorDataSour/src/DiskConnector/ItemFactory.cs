/*
 * Builds the disk connector's `Item` records from `FileSystemInfo` entries. `FromFileSystemInfo`
 * sends directories to `FromDirectoryInfo` and handles files itself. Both paths flag existing
 * identity metadata and record the incoming full path under `ShellCasePath`. When casing is not
 * trusted, both re-case the path through the shell. Both derive a relative path against a root and
 * enable rename and move only for a `Normal` drive that is `Online`. For files there is one more
 * step: a path under `targetWorkspaceRootPath` is made relative to that root and marked as already
 * in the workspace rather than addressable.
 */
using System;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Common.Windows.Win32;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline;
using System.Collections.Generic;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    internal static class ItemFactory
    {
        public static Item FromDirectoryInfo(
            DirectoryInfo directoryInfo,
            string rootPath,
            IEnumerable<Common.ExternalMapping> mappings,
            int maxPathLength,
            bool trustCasingOfDirName,
            DiskConnectorType driveType,
            ConnectivityState connectivityState)
        {
            if (directoryInfo == null)
            {
                // Fails before any disk or metadata lookup is made.
                throw new ArgumentNullException("directoryInfo");
            }

            var stateProperties = new List<StringProperty>();

            // The `HasMetadata` property is added only when metadata exists; when there is none,
            // no property is added at all, rather than a "false" value.
            if (FileIdentityMetadataManager.MetadataExists(directoryInfo.FullName))
            {
                var stateProperty = new StringProperty("HasMetadata", "true");

                stateProperties.Add(stateProperty);
            }

            // This keeps the path exactly as it was passed in, before the optional shell re-casing
            // below, so it can differ in case from the item's name and relative path.
            stateProperties.Add(new StringProperty("ShellCasePath", directoryInfo.FullName));

            var icon = IconFile.UseSystem();
            var lastWriteTime = directoryInfo.LastWriteTime;

            // Offline folders report the current time as their last write time and use the offline
            // folder icon instead of the system icon.
            if (driveType == DiskConnectorType.Offline)
            {
                lastWriteTime = System.DateTime.Now;
                icon = OfflineIcons.OfflineFolder;
            }

            // For example, `Normal` with `Online` gives true; an `Offline` drive type or any other
            // connectivity state gives false. Delete stays allowed in every case.
            var enabled = driveType == DiskConnectorType.Normal && connectivityState == ConnectivityState.Online;
            var dir = directoryInfo;
            // When casing is not trusted, the name, id and relative path come from the shell-cased
            // path. The timestamps still come from the original `directoryInfo`.
            if (!trustCasingOfDirName)
            {
                var casedFullname = Paths.GetPathWithShellCasing(directoryInfo.FullName);
                dir = new DirectoryInfo(casedFullname);
            }

            var commonMappings = mappings.ToCommonMappings();
            var relativePath = Autodesk.Common.IO.Directory.RelativePathFromFullPath(rootPath, dir.FullName, commonMappings, maxPathLength);
            // The id is the upper-cased full path, so two paths that differ only in letter case
            // get the same id.
            return new Item(
                id: dir.FullName.ToUpperInvariant(),
                name: dir.Name,
                relativePath: new RelativePath(relativePath),
                lastModifiedTime: lastWriteTime,
                createTime: directoryInfo.CreationTime,
                isFolder: true)
            {
                IsDownloadable = false,
                IconFile = icon,
                State = stateProperties,
                CanRename = enabled,
                CanMove = enabled,
                CanDelete = true
            };
        }

        public static Item FromFileSystemInfo(FileSystemInfo fileInfo, string rootPath,
            IEnumerable<Common.ExternalMapping> mappings, int maxPathLength, string additionalRootPath, bool trustCasingOfFileName, DiskConnectorType driveType, ConnectivityState connectivityState, string targetWorkspaceRootPath = "")
        {
            if (fileInfo == null)
            {
                throw new ArgumentNullException("fileInfo");
            }

            // Directories return here with the file-casing flag reused as the directory-casing
            // flag. `additionalRootPath` and `targetWorkspaceRootPath` are not passed on, so the
            // workspace checks below apply only to files.
            var dirInfo = fileInfo as DirectoryInfo;
            if (dirInfo != null)
            {
                return FromDirectoryInfo(dirInfo, rootPath, mappings, maxPathLength, trustCasingOfFileName, driveType, connectivityState);
            }

            var icon = IconFile.UseSystem();
            // `string.Compare` without options is case-sensitive, so "logo.ico" loads its own icon
            // while "LOGO.ICO" keeps the system icon.
            if (string.Compare(fileInfo.Extension, ".ico") == 0)
            {
                icon = IconFile.FromFile(fileInfo.FullName);
            }

            var stateProperties = new List<StringProperty>();

            if (FileIdentityMetadataManager.MetadataExists(fileInfo.FullName))
            {
                var stateProperty = new StringProperty("HasMetadata", "true");

                stateProperties.Add(stateProperty);
            }

            stateProperties.Add(new StringProperty("ShellCasePath", fileInfo.FullName));

            // Directories have already returned above, so here `isFolder` is false and
            // `IsDownloadable` ends up true.
            var isFolder = fileInfo is DirectoryInfo;
            var isFile = !isFolder;

            var isAlreadyInWorkspace = false;
            var candidateFileInfo = fileInfo;
            // `GetPathWithShellCasing` re-cases the path; the result is wrapped as a `FileInfo` so
            // the later name and id use the shell's casing.
            if (!trustCasingOfFileName)
            {
                var casedFullname = Paths.GetPathWithShellCasing(fileInfo.FullName);
                candidateFileInfo = new FileInfo(casedFullname);
            }
            var commonMappings = mappings.ToCommonMappings();
            string filepath = null;
            var isAddressable = true;
            // A file under a non-empty target workspace root gets a path relative to that root,
            // with no external mappings applied. It is flagged as already in the workspace and not
            // addressable.
            if (!string.IsNullOrEmpty(targetWorkspaceRootPath) && Autodesk.Common.IO.Directory.IsDescendentOf(candidateFileInfo.FullName, targetWorkspaceRootPath))
            {
                filepath = Autodesk.Common.IO.Directory.RelativePathFromFullPath(targetWorkspaceRootPath, candidateFileInfo.FullName, maxPathLength: maxPathLength);
                isAddressable = false;
                isAlreadyInWorkspace = true;
            }
            else
            {
                // Otherwise the path is relative to `rootPath` with mappings and
                // `additionalRootPath`. The helper reports through `isAlreadyInWorkspace` whether
                // the file is already present, and addressability is the inverse of that.
                filepath = Autodesk.Common.IO.Directory.RelativePathFromFullPath(rootPath, candidateFileInfo.FullName
                    , commonMappings
                    , new RelativePath(additionalRootPath), out isAlreadyInWorkspace, maxPathLength);
                isAddressable = !isAlreadyInWorkspace;
            }

            var enabled = driveType == DiskConnectorType.Normal && connectivityState == ConnectivityState.Online;

            // Times come from the original `fileInfo`, while the id and name come from the
            // possibly re-cased candidate.
            return new Item(
                id: candidateFileInfo.FullName.ToUpperInvariant(),
                name: candidateFileInfo.Name,
                relativePath: new RelativePath(filepath),
                lastModifiedTime: fileInfo.LastWriteTime,
                createTime: fileInfo.CreationTime,
                isFolder: isFolder)
            {
                IsAddressable = isAddressable,
                IsDownloadable = isFile,
                IsAlreadyInWorkspace = isAlreadyInWorkspace,
                IconFile = icon,
                State = stateProperties,
                CanRename = enabled,
                CanMove = enabled,
                CanDelete = true,
            };
        }
    }
}
