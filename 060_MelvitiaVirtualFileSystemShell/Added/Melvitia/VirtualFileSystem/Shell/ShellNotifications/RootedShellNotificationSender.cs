using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using callback.ShellBoost.Core.WindowsShell;
using Melvitia.NamespaceExtension.Contracts;

namespace Melvitia.VirtualFileSystem.Shell.ShellNotifications
{
    /// <summary>
    /// Turns workspace paths into id lists under the drive's root folder, without asking the shell
    /// to parse them. The cached items of the paths are dropped first, so that the shell's
    /// follow-up calls read them again. Before the root folder is made (nothing shown yet) and for
    /// paths outside the workspace, nothing is sent.
    /// </summary>
    internal sealed class RootedShellNotificationSender : IRootedShellNotificationSender
    {
        private readonly string _workspacePath;
        private readonly IRootFolderCache _rootFolderCache;
        private readonly IVfsShellItemCache _itemCache;
        private readonly INativeShellNotificationSender _nativeSender;
        private readonly ILogger _logger;

        public RootedShellNotificationSender(INseOptions nseOptions, IRootFolderCache rootFolderCache, IVfsShellItemCache itemCache, INativeShellNotificationSender nativeSender, ILogger logger)
        {
            Check.IsNotNull(nseOptions, nameof(nseOptions));
            Check.IsNotNull(rootFolderCache, nameof(rootFolderCache));
            Check.IsNotNull(itemCache, nameof(itemCache));
            Check.IsNotNull(nativeSender, nameof(nativeSender));

            _workspacePath = nseOptions.WorkspaceLocation;
            _rootFolderCache = rootFolderCache;
            _itemCache = itemCache;
            _nativeSender = nativeSender;
            _logger = logger;
        }

        public void Send(SHCNE eventId, FileSystemPath path, FileSystemPath? newPath = null)
        {
            if (_rootFolderCache.GetRootFolderItemIdList() is null || !IsUnderWorkspace(path) || (newPath is not null && !IsUnderWorkspace(newPath)))
            {
                return;
            }

            _itemCache.RemoveItemFromCache(path.Value);
            if (newPath is not null)
            {
                _itemCache.RemoveItemFromCache(newPath.Value);
            }

            var idList = path.ToRootedIdList(_workspacePath, _rootFolderCache);
            var newIdList = newPath?.ToRootedIdList(_workspacePath, _rootFolderCache);
            _logger?.Log(LogType.Debug, "Shell change notification {EventId} for {Path}", eventId, path.Value);
            _nativeSender.Send(eventId, idList, newIdList);
        }

        private bool IsUnderWorkspace(FileSystemPath path)
        {
            var fullPath = path.Value.TrimEnd('\\', '/');
            var root = _workspacePath.TrimEnd('\\', '/');
            return fullPath.Length > root.Length
                && fullPath.StartsWith(root, System.StringComparison.OrdinalIgnoreCase)
                && (fullPath[root.Length] == '\\' || fullPath[root.Length] == '/');
        }
    }
}
