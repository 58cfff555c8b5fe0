/*
 * Creates the root ShellFolder once through the host-app provider and returns that same instance
 * on later calls. It also exposes the folder's id list, which is used to build rooted id lists.
 */
#nullable enable
namespace Melvitia.VirtualFileSystem.Shell
{
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;

    using callback.ShellBoost.Core;

    using Melvitia.Common.Utilities;

    internal sealed class RootFolderCache : IRootFolderCache
    {
        private readonly IShellItemFromHostAppProvider _shellItemProvider;
        private readonly ILogger _logger;
        private ShellFolder? _rootFolder;
        public RootFolderCache(IShellItemFromHostAppProvider shellItemProvider, ILogger logger)
        {
            Check.IsNotNull(shellItemProvider, nameof(shellItemProvider));
            Check.IsNotNull(logger, nameof(logger));

            _shellItemProvider = shellItemProvider;
            _logger = logger;
        }

        public ShellFolder GetOrCreateRootFolder(ShellItemIdList idList)
        {
            // Only the first call's idList is used; later calls return the cached folder whatever
            // id list they pass.
            if (_rootFolder == null)
            {
                _rootFolder = _shellItemProvider.GetRootFolder(idList);

                _logger.Log(LogType.Trace, Tags.ShellNamespace, "Creating Root ShellFolder in GetFolderAsRoot: {FullDisplayName}", _rootFolder.FullDisplayName);
                return _rootFolder;
            }

            return _rootFolder;
        }

        public ShellItemIdList? GetRootFolderItemIdList()
        {
            // This is null until GetOrCreateRootFolder has run once, so callers building rooted id
            // lists must create the root first.
            return _rootFolder?.IdList;
        }
    }
}
