/*
 * Builds ShellBoost items for a mounted virtual drive and creates in-memory status property
 * stores. The provider lists the entries that exist on disk through IFileSystem and matches each
 * one by name to the drive's extended information. It then asks the factory for a folder or file
 * item, passing itself to folders so they can enumerate their children through it. Entries the
 * drive does not describe get placeholder information built from the path alone. The status
 * generator fills a property store with headers and the native state, adding a lock icon value
 * only for files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using Melvitia.VirtualFileSystem.Shell.ShellProperties;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using Autodesk.Common.Windows.Win32;

using SHCNE = callback.ShellBoost.Core.WindowsShell.SHCNE;
using SHCNF = callback.ShellBoost.Core.WindowsShell.SHCNF;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal class ShellItemFromHostAppProvider : IShellItemFromHostAppProvider
    {
        private readonly IMountedDrive _drive;
        private readonly IFileSystem _fileSystem;
        private readonly IVfsShellItemFactory _shellItemFactory;


        public ShellItemFromHostAppProvider(IMountedDrive drive, IFileSystem fileSystem, IVfsShellItemFactory shellItemFactory)
        {
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNull(shellItemFactory, nameof(shellItemFactory));

            this._drive = drive;
            this._fileSystem = fileSystem;
            this._shellItemFactory = shellItemFactory;
        }

        public ShellFolder GetRootFolder(ShellItemIdList idList)
        {
            return _shellItemFactory.CreateRootFolder(idList, this);
        }

        public IEnumerable<ShellItem> GetItemsUnderFolder(ShellFolder parent, bool containersOnly)
        {
            // The disk listing decides which children appear. Drive children only supply extra
            // information, so anything the drive reports that is not on disk is left out.
            IEnumerable<FileSystemPath> pathsThatExistOnDisk = GetPathsThatExistOnDisk(parent.FileSystemPath, containersOnly);

            IEnumerable<IFileSystemObjectExtendedInformation> getChildren = _drive.GetChildren(new FolderPath(parent.FileSystemPath), containersOnly);
            // ToDictionary throws on duplicate names, so the drive must report each child name
            // once.
            Dictionary<FileSystemName, IFileSystemObjectExtendedInformation> getChildrenDictionary = getChildren.ToDictionary(c => c.Name, c => c);

            return pathsThatExistOnDisk.Select(childPath =>
            {
                FileSystemName name = childPath.GetFileName();

                // A disk entry with no matching drive child leaves val null, which
                // CreateVfsShellItem replaces with placeholder information.
                getChildrenDictionary.TryGetValue(name, out IFileSystemObjectExtendedInformation val);
                return CreateItem(parent, childPath, val);
            }).ToArray();
        }

        private IEnumerable<FileSystemPath> GetPathsThatExistOnDisk(string rootPath, bool containersOnly)
        {
            string[] allDriveContents = _fileSystem.GetAllPaths(rootPath, "*", SearchOption.TopDirectoryOnly).ToArray();

            // The match is on the path suffix, case-insensitive, so any name ending in
            // "desktop.ini" is hidden, not only that exact file.
            allDriveContents = allDriveContents.Where(x => !x.EndsWith("desktop.ini", StringComparison.InvariantCultureIgnoreCase)).ToArray();
            if (containersOnly)
            {
                // Each remaining entry is probed again so that only directories remain when
                // containersOnly is set.
                allDriveContents = allDriveContents.Where(x => _fileSystem.DirectoryExists(x)).ToArray();
            }

            // The list is materialized so the filters above run once, not on every enumeration.
            return allDriveContents.Select(i => i.ToFileSystemPath()).ToArray();
        }

        public ShellItem GetIndividualItem(ShellFolder parent, string fullPathStr)
        {
            // Returns null when the path is neither a directory nor a file on disk.
            bool itemExists = _fileSystem.DirectoryExists(fullPathStr) || _fileSystem.FileExists(fullPathStr);

            if (!itemExists)
            {
                return null;
            }

            FileSystemPath fullPath = fullPathStr.ToFileSystemPath();
            // Extended information is requested for this single path, and the value of its first
            // result is used.
            IFileSystemObjectExtendedInformation item = _drive.GetFileSystemExtendedInfos(new[] { fullPath }).FirstOrDefault().Value;
            return CreateItem(parent, fullPath, item);
        }

        private ShellItem CreateItem(ShellFolder parent, FileSystemPath fullPath, IFileSystemObjectExtendedInformation info)
        {
            // Folder versus file is decided by the disk, not by the drive's information.
            bool isFolder = _fileSystem.DirectoryExists(fullPath);
            VfsShellItem item = CreateVfsShellItem(fullPath, isFolder, info);

            if (isFolder)
            {
                return _shellItemFactory.CreateFolder(parent, item, this);
            }

            return _shellItemFactory.CreateFile(parent, item);
        }

        private static VfsShellItem CreateVfsShellItem(FileSystemPath fullPath, bool isFolder, IFileSystemObjectExtendedInformation itemInfo)
        {
            // Items known only on disk get information derived from the path's file name and the
            // folder flag.
            if (itemInfo == null)
            {
                var nameStr = Path.GetFileName(fullPath);
                itemInfo = new ExclusivelyOnDiskItemExtendedInformation(fullPath, nameStr, isFolder);
            }

            return new VfsShellItem(itemInfo.Name.Value, itemInfo);
        }
    }

    /// <summary>
    /// Builds the property stores that carry the status columns, reading the item's state through
    /// the native shell property reader.
    /// </summary>
    internal class StatusPropertyValueGenerator : IStatusPropertyValueGenerator
    {
        private readonly INativeShellPropertyReader _propertyReader;

        public StatusPropertyValueGenerator(INativeShellPropertyReader propertyReader)
        {
            Check.IsNotNull(propertyReader, nameof(propertyReader));
            _propertyReader = propertyReader;
        }

        /// <summary>
        /// Headers are added, then the state read for the path, then the file-only lock icon value
        /// for the item.
        /// </summary>
        public MemoryPropertyStore GenerateForFile(VfsShellItem item, string path)
        {
            var memoryPropertyStore = new MemoryPropertyStore();

            memoryPropertyStore.AddHeaders();
            memoryPropertyStore.AddStateForItem(_propertyReader, path);

            memoryPropertyStore.AddLockIconValue(item);

            return memoryPropertyStore;
        }

        /// <summary>
        /// Folders get headers and state only, with no lock icon value.
        /// </summary>
        public MemoryPropertyStore GenerateForFolder(string path)
        {
            var memoryPropertyStore = new MemoryPropertyStore();
            memoryPropertyStore.AddHeaders();
            memoryPropertyStore.AddStateForItem(_propertyReader, path);

            return memoryPropertyStore;
        }
    }
}
