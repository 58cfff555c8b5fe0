/*
 * Serves a virtual drive's folders to the Windows shell and keeps the shell in step with changes
 * reported by the host application. The constructor subscribes to the host's create, update,
 * delete and directory events. Each event is filtered to this drive, its paths are cleared from
 * ItemCache, and the shell is notified for every id list those paths resolve to. GetFolder and
 * GetItem read ItemCache first and fall back to the base server, caching any non-null result.
 * Mount must be called once, and only on an instance built with a proxy. It registers, starts the
 * server, creates the junction and adds a context-menu handler key. Reset and Dispose undo parts
 * of that state.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;

using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Security;
using Autodesk.Extensions;

using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Shell;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.ShellBoost.Interfaces;

using Microsoft.Win32;

using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Client;

using FileSystemPath = Autodesk.Common.IO.FileSystemPath;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Melvitia.ShellBoost
{
    [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
    internal partial class ShellServer : ShellFolderServer
    {
        /// <summary>
        /// Supplies the host application, drive Id and logger used across the server.
        /// </summary>
        private readonly ShellServerApplicationContext _serverContext;
        private readonly ShellNamespaceExtensionInfo _namespaceExtensionInfo;
        private readonly FolderPath _workspaceLocation;
        private readonly NativeProxy _x64NativeProxy;
        /// <summary>
        /// Derived from the extension Id, so the same extension gets the same class id on every
        /// run.
        /// </summary>
        private readonly Guid _folderClassId;
        /// <summary>
        /// Fixed at construction from whether the process runs as administrator.
        /// </summary>
        private readonly RegistrationMode _registrationMode;
        private readonly IFileSystemUtils _fileSystemUtils;

        /// <summary>
        /// Set only at the end of Mount, so an exception in any earlier step leaves it false.
        /// </summary>
        private bool _mounted;
        
        /// <summary>
        /// Gets the <see cref="Guid"/> that identifies the drive associated with this server.
        /// </summary>
        private Guid DriveId { get { return _serverContext.HostDriveId; } }

        /// <summary>
        /// May be null, so every call goes through the null-conditional operator.
        /// </summary>
        private ILogger Logger => _serverContext.Logger;

        // Key: rootIdList, Value: folder
        private readonly ConcurrentDictionary<ShellItemIdList, global::callback.ShellBoost.Core.ShellFolder> _rootShellIdListToFolders =
            new ConcurrentDictionary<ShellItemIdList, global::callback.ShellBoost.Core.ShellFolder>();

        /// <summary>
        /// Initializes a new instance of the ShellServer class.
        /// </summary>
        public ShellServer(
            ShellServerApplicationContext serverContext,
            ShellNamespaceExtensionInfo namespaceExtensionInfo,
            FolderPath workspaceLocation,
            IFileSystemUtils fileSystemUtils,
            IShellItemCache cache = null,
            bool createProxy = true)
        {
            // All four dependencies are required. The cache is optional, and a per-attribute cache
            // is created when none is given.
            Check.IsNotNull(serverContext, "serverContext");
            Check.IsNotNull(namespaceExtensionInfo, "namespaceExtensionInfo");
            Check.IsNotNull(workspaceLocation, "workspaceLocation");
            Check.IsNotNull(fileSystemUtils, "fileSystemUtils");

            _serverContext = serverContext;
            _namespaceExtensionInfo = namespaceExtensionInfo;
            _workspaceLocation = workspaceLocation;
            _fileSystemUtils = fileSystemUtils;
            ItemCache = cache ?? new ShellItemCachePerFileSystemAttributes();

            // The base server's caching is turned off here. The GetFolder and GetItem overrides
            // below cache through ItemCache.
            IsCacheEnabled = false;

            NativeProxy.DllSearchPattern = "a^";
            // With createProxy false no proxy is added, and Mount then throws
            // InvalidOperationException.
            _x64NativeProxy = createProxy ? NativeProxy.AddProxy(_namespaceExtensionInfo.X64ExtensionLocation) : null;
            _folderClassId = GetFolderClassId(namespaceExtensionInfo);
            // An administrator process registers machine-wide. Any other process registers for the
            // current user.
            _registrationMode = Uac.IsRunningAsAdmin()
                ? RegistrationMode.Machine
                : RegistrationMode.User;

            // Events start flowing as soon as the instance exists. Dispose(true) removes the same
            // four handlers.
            SubscribeToHostApplicationEvents();

            DefaultFolderInitializationOptions = ShellFolderInitializationOptions.NoIcons;
        }

        /// <summary>
        /// Hashes the extension Id three times in a row. Each round feeds the previous Guid's bytes
        /// back into ComputeGuidHash.
        /// </summary>
        private static Guid GetFolderClassId(ShellNamespaceExtensionInfo namespaceExtensionInfo)
        {
            return ComputeGuidHash(
                ComputeGuidHash(
                    ComputeGuidHash(
                        namespaceExtensionInfo.Id)));
        }

        /// <summary>
        /// The handlers are detached only on explicit disposal. The base disposal runs in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeToHostApplicationEvents();
            }

            base.Dispose(disposing);
        }

        public IShellItemCache ItemCache { get; }

        #region Host Application Events

        private void SubscribeToHostApplicationEvents()
        {
            var hostApplication = _serverContext.HostApplication;
            hostApplication.ItemsCreated += OnHostApplicationItemsCreated;
            hostApplication.ItemsUpdated += OnHostApplicationItemsUpdated;
            hostApplication.ItemsDeleted += OnHostApplicationItemsDeleted;
            hostApplication.DirectoryUpdated += OnHostApplicationDirectoryUpdated;
        }

        private void UnsubscribeToHostApplicationEvents()
        {
            var hostApplication = _serverContext.HostApplication;
            hostApplication.ItemsCreated -= OnHostApplicationItemsCreated;
            hostApplication.ItemsUpdated -= OnHostApplicationItemsUpdated;
            hostApplication.ItemsDeleted -= OnHostApplicationItemsDeleted;
            hostApplication.DirectoryUpdated -= OnHostApplicationDirectoryUpdated;
        }

        private void OnHostApplicationItemsDeleted(object sender, ItemRelativePathsEventArgs e)
        {
            ShellNotify(ShellUtilities.Notify.ItemDelete, e);
        }

        /// <summary>
        /// Splits the reported paths by whether ItemCache already holds them. For example, if "a"
        /// is cached and "b" is not, "b" gets a create notification and "a" gets an update. The
        /// split must happen before ShellNotify runs, because ShellNotify clears those paths from
        /// the cache. Paths from other drives are split too, but ShellNotify drops them.
        /// </summary>
        private void OnHostApplicationItemsUpdated(object sender, ItemRelativePathsEventArgs e)
        {
            var newItems = new System.Collections.Generic.List<string>();
            var updateItems = new System.Collections.Generic.List<string>();

            foreach (var item in e.ItemRelativePaths)
            {
                if (ItemCache.Contains(new RelativePath(item)))
                {
                    updateItems.Add(item);
                }
                else
                {
                    newItems.Add(item);
                }
            }

            if (newItems.Any())
            {
                ShellNotify(
                    ShellUtilities.Notify.ItemCreate,
                    new ItemRelativePathsEventArgs(newItems, e.DriveId));
            }

            // items existing prior this call

            if (updateItems.Any())
            {
                ShellNotify(
                    ShellUtilities.Notify.ItemUpdate,
                    new ItemRelativePathsEventArgs(updateItems, e.DriveId));
            }
        }

        private void OnHostApplicationItemsCreated(object sender, ItemRelativePathsEventArgs e)
        {
            ShellNotify(ShellUtilities.Notify.ItemCreate, e);
        }

        private void OnHostApplicationDirectoryUpdated(object sender, DirectoryUpdatedEventArgs e)
        {
            // Copied into a local so the lambda captures the flag value rather than the event
            // args.
            bool notifyRecursively = e.RefreshItemsRecursively;
            Action<ShellItemIdList, ILogger> notifyAction =
                (idl, l) => ShellUtilities.Notify.FolderUpdate(idl, notifyRecursively, l);

            ShellNotify(notifyAction, e);
        }

        /// <summary>
        /// Events for other drives are ignored. The paths are removed from ItemCache before
        /// notifying, so the shell's follow-up GetItem or GetFolder calls miss the cache and reach
        /// the base server. One path can yield several id lists, and each one is notified.
        /// </summary>
        private void ShellNotify(Action<ShellItemIdList, ILogger> notifyAction, ItemRelativePathsEventArgs e)
        {
            if (e.DriveId != DriveId)
            {
                return;
            }

            RelativePath[] itemRelativePaths = e.ItemRelativePaths.Select(i => new RelativePath(i)).ToArray();

            ItemCache.Clear(itemRelativePaths);

            // notify some directory change or deletion does not need to call parsing on each item in the 
            // rootIdList, which makes touching directories with huge amount of sub-trees will generate 
            // tons of parsing. Never do that, actually a lot of bad things can happen when parsing.
            // Which had made some files disapear until user remounted the drive manually.
            foreach (ShellItemIdList idl in itemRelativePaths.SelectMany(rp =>
                ShellUtilities.GetAllIdListsWithoutParsing(this, rp)))
            {
                notifyAction(idl, Logger);
            }
        }

        #endregion Host Application Events

        /// <summary>
        /// The steps run in a fixed order: the not-mounted check, proxy check, 32-bit registration,
        /// server start, junction creation and registry handler. A second call throws through the
        /// check.
        /// </summary>
        public void Mount()
        {
            Check.IsFalse(_mounted, "_mounted");
            var proxy = _x64NativeProxy ?? throw new InvalidOperationException($"Mount() called with a null {nameof(_x64NativeProxy)}");

            Register32BitNse();

            // Duplicate endpoints are tolerated rather than raising an exception when the server
            // starts.
            var configuration =
                new ShellFolderConfiguration
                {
                    NativeDllRegistration = _registrationMode,
                    NativeProxy = proxy,
                    ThrowOnDuplicateEndPoint = false,
                };

            this.Start(configuration);

            // Places the junction at the workspace folder, bound to the derived folder class id.
            NameSpaceExtensions.CreateNamespaceExtensionJunctionPoint(_workspaceLocation, _folderClassId,
                "ConnectedDesktopDrive");

            // Each key is opened only if its parent exists. If any key in the chain is missing,
            // the rest stay null and no handler value is written. Each opened key is disposed when
            // Mount returns.
            using var softwareKey = Registry.CurrentUser.OpenSubKey("Software");
            using var classesKey = softwareKey?.OpenSubKey("Classes");
            using var clsidKey = classesKey?.OpenSubKey("CLSID");
            using var folderCLSIDKey = clsidKey?.OpenSubKey($"{{{_folderClassId.ToString()}}}");
            using var shellExKey = folderCLSIDKey?.OpenSubKey("ShellEx");
            // This key is opened writable, which CreateSubKey on the next line needs.
            using var contextMenuHandlersKey = shellExKey?.OpenSubKey("ContextMenuHandlers", true);
            // CreateSubKey opens the subkey if it exists and creates it otherwise. Its default
            // value is then set to the handler's class id.
            using var customMenuKey = contextMenuHandlersKey?.CreateSubKey("ConnectedDesktopContextMenu", true);

            // https://docs.microsoft.com/en-us/windows/win32/shell/reg-shellex-contextmenuhandlers
            customMenuKey?.SetValue("", "{C1ED5B9D-977E-41F4-A328-005EAB6ABEC2}");

            _mounted = true;
        }

        /// <summary>
        /// The shell is told the drive is gone for each distinct root, then every cached item is
        /// dropped. The root folder map is not cleared.
        /// </summary>
        public void Reset()
        {
            SendDriveRemovedNotification();

            ItemCache.Clear();
        }

        /// <summary>
        /// Gets the folder as root.
        /// </summary>
        protected override global::callback.ShellBoost.Core.ShellFolder GetFolderAsRoot(ShellItemIdList idList)
        {
            // Creates one ShellFolder per root id list and reuses it afterwards. Under concurrent
            // calls, the factory may run more than once for a key, but only one folder is stored.
            return _rootShellIdListToFolders.GetOrAdd(idList,
                (ShellItemIdList shellItemIdList) =>
                {
                    var folder = new ShellFolder(_serverContext, shellItemIdList);

                    var fullDisplayName = folder.FullDisplayName ?? "<null>";
                    Logger?.Log(
                        LogType.Debug,
                        "Creating Root ShellFolder in GetFolderAsRoot: {FullDisplayName}",
                        fullDisplayName);

                    return folder;
                });
        }
        
        /// <summary>
        /// Gets the folder.
        /// </summary>
        protected override global::callback.ShellBoost.Core.ShellFolder GetFolder(ShellItemIdList idList)
        {
            // The cache is shared with GetItem. A cached entry that is not a ShellFolder makes
            // this method return null without asking the base server.
            if (ItemCache.TryGetItemFromCache(idList, out var item))
            {
                var folder = item as global::callback.ShellBoost.Core.ShellFolder;
                var fullDisplayName = folder?.FullDisplayName ?? "<null>";
                
                Logger?.Log(
                    LogType.Debug,
                    "ShellServer.GetFolder returned ShellFolder from cache: {FullDisplayName}",
                    fullDisplayName);

                return folder;
            }

            var newFolder = base.GetFolder(idList);
            
            var newFullDisplayName = newFolder?.FullDisplayName ?? "<null>";
            Logger?.Log(
                LogType.Debug,
                "ShellServer.GetFolder returned ShellFolder (cache miss): {FullDisplayName}",
                newFullDisplayName);
            
            // Null results are not cached, so each later request for the same id list goes back to
            // the base server.
            if (newFolder != null)
            {
                ItemCache.AddItemToCache(idList, newFolder);
            }
        
            return newFolder;
        }
        
        /// <summary>
        /// Gets the item.
        /// </summary>
        protected override global::callback.ShellBoost.Core.ShellItem GetItem(ShellItemIdList idList)
        {
            // Can return a folder that GetFolder cached under the same id list.
            if (ItemCache.TryGetItemFromCache(idList, out var item))
            {
                var fullDisplayName = item?.FullDisplayName ?? "<null>";
                Logger?.Log(
                    LogType.Debug,
                    "ShellServer.GetItem returned ShellItem from cache: {FullDisplayName}",
                    fullDisplayName);

                return item;
            }
            
            var newItem = base.GetItem(idList);
            
            var newFullDisplayName = newItem?.FullDisplayName ?? "<null>";
            Logger?.Log(
                LogType.Debug,
                "ShellServer.GetItem returned ShellItem (cache miss): {FullDisplayName}",
                newFullDisplayName);    
            
            if (newItem != null)
            {
                ItemCache.AddItemToCache(idList, newItem);
            }

            return newItem;
        }

        /// <summary>
        /// Gives other code in the assembly the same shared root folder instance that the shell
        /// receives.
        /// </summary>
        internal global::callback.ShellBoost.Core.ShellFolder GetRootShellFolderInternal(ShellItemIdList idList)
        {
            return GetFolderAsRoot(idList);
        }

        private void Register32BitNse()
        {
            Update32BitNse("register");
        }

        private void Unregister32BitNse()
        {
            Update32BitNse("unregister");
        }

        /// <summary>
        /// An MD5 digest is 16 bytes, which is exactly the length the Guid byte-array constructor
        /// requires.
        /// </summary>
        private static Guid ComputeGuidHash(Guid guid)
        {
            using var md5 = MD5.Create();
            var array = guid.ToByteArray();
            var bytes = md5.ComputeHash(array);
            
            return new Guid(bytes);
        }

        private void SendDriveRemovedNotification()
        {
            foreach (var idl in GetDistinctRootIdList())
            {
                ShellUtilities.Notify.DriveRemoved(idl, Logger);
            }
        }

        /// <summary>
        /// Takes a snapshot of the root keys and removes the ones that
        /// ShellItemIdListsAreEquivalent treats as the same. The first key of each equivalent group
        /// is kept. The result is evaluated lazily.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ShellItemIdList> GetDistinctRootIdList()
        {
            var comparer = new EqualityOnlyEqualityComparer<ShellItemIdList>(ShellUtilities.ShellItemIdListsAreEquivalent);
            var shellIdLists = _rootShellIdListToFolders.Keys;

            return shellIdLists.Distinct(comparer);
        }

        private void DeleteDesktopIni()
        {
            string workspaceLocationPath = _workspaceLocation;

            string desktopIniPath = System.IO.Path.Combine(workspaceLocationPath, "desktop.ini");
            // A failed delete is logged as a warning and does not stop the caller.
            bool success = _fileSystemUtils.SafeFileDelete(desktopIniPath, false, Logger);
            if (!success)
            {
                Logger?.Log(LogType.Warning, "Unable to delete {path} while dismounting", desktopIniPath);
            }
        }
    }
}
