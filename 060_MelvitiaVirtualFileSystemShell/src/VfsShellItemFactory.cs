/*
 * Creates the shell folder and file objects for the virtual drive. The factory receives one set of
 * shared services in its constructor and hands them to every object it creates, so all items share
 * the same property mapper, value provider, comparer and cache. Folders also receive the item
 * provider, drive, out-of-process file system, drag-and-drop and menu services, while files
 * receive the thumbnail factory instead.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using Melvitia.VirtualFileSystem.Shell.ShellProperties;
using Melvitia.VirtualFileSystem.Contracts;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal sealed class VfsShellItemFactory : IVfsShellItemFactory
    {
        private INseOptions _nseOptions;
        private IShellPropertyMapper _propertyMapper;
        private IPropertyValueProvider _propertyValueProvider;
        private IVfsItemComparer _itemComparer;
        private IVfsShellItemCache _cache;
        private IVfsShellThumbnailFactory _shellThumbnailFactory;
        private IMountedDrive _mountedDrive;
        private IFileSystemOutOfProcess _fileSystemOutOfProcess;
        private IDragDropHandler _dragDropHandler;

        private IMenuFacilitator _menuFacilitator;

        /// <summary>
        /// Stores each service as given; every item created later is handed these same references.
        /// </summary>
        public VfsShellItemFactory(
          INseOptions nseOptions,
          IShellPropertyMapper propertyMapper,
          IPropertyValueProvider propertyValueProvider,
          IVfsItemComparer itemComparer,
          IVfsShellItemCache cache,
          IVfsShellThumbnailFactory thumbnailFactory,
          IMountedDrive mountedDrive,
          IFileSystemOutOfProcess fileSystemOutOfProcess,
          IDragDropHandler dragDropHandler,
          IMenuFacilitator menuFacilitator)
        {
            _nseOptions = nseOptions;
            _propertyMapper = propertyMapper;
            _propertyValueProvider = propertyValueProvider;
            _itemComparer = itemComparer;
            _cache = cache;
            _shellThumbnailFactory = thumbnailFactory;
            _mountedDrive = mountedDrive;
            _fileSystemOutOfProcess = fileSystemOutOfProcess;
            _dragDropHandler = dragDropHandler;
            _menuFacilitator = menuFacilitator;
        }

        /// <summary>
        /// Only the root folder receives the options, because it has no parent and is built from
        /// the id list alone.
        /// </summary>
        public ShellFolder CreateRootFolder(
          ShellItemIdList shellItemIdList,
          IShellItemFromHostAppProvider shellItemProvider)
        {

            return new VfsShellFolder(shellItemIdList, _nseOptions, shellItemProvider, _propertyMapper, _propertyValueProvider, _itemComparer, _cache, _mountedDrive, _fileSystemOutOfProcess, _dragDropHandler, _menuFacilitator);
        }

        /// <summary>
        /// A child folder is built from its parent and its item instead of the options, and still
        /// shares the item provider passed in by the caller.
        /// </summary>
        public ShellFolder CreateFolder(
          ShellFolder parent,
          VfsShellItem shellItem,
          IShellItemFromHostAppProvider shellItemProvider)
        {
            return new VfsShellFolder(parent, shellItem, shellItemProvider, _propertyMapper, _propertyValueProvider, _itemComparer, _cache, _mountedDrive, _fileSystemOutOfProcess, _dragDropHandler, _menuFacilitator);
        }

        /// <summary>
        /// Files get the thumbnail factory but not the cache, drive, out-of-process file system,
        /// drag-and-drop or menu services.
        /// </summary>
        public ShellItem CreateFile(ShellFolder parent, VfsShellItem shellItem)
        {
            return new VfsShellFile(parent, shellItem, _shellThumbnailFactory, _propertyMapper, _propertyValueProvider, _itemComparer);
        }
    }
}
