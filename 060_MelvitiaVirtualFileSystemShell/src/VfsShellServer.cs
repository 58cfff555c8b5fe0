using Autodesk.Common.IO;
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Client;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.VirtualFileSystem.Shell.Interfaces;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>
    /// Integrates the VFS with the OBSARIO-Shell virtual folder. 
    /// </summary>
    internal sealed class VfsShellServer : ShellFolderServer, INseServer
    {
        /// <summary>
        /// Serves the virtual folder to Explorer through a native proxy, keeping a mounted flag so
        /// Mount and Dismount must alternate.
        /// </summary>
        private readonly IVfsShellServerMountLogic _mountLogic;
        private readonly IProxyLocationProvider _proxyLocationProvider;
        private readonly IRootFolderCache _rootCache;
        private readonly IVfsShellItemCache _cache;

        private NativeProxy _x64NativeProxy;
        private bool _mounted;

        public VfsShellServer(IObsarioInitializer obsarioInitializer, IVfsShellServerMountLogic mountLogic, IProxyLocationProvider proxyLocationProvider, IRootFolderCache rootCache, IVfsShellItemCache cache)
        {
            Check.IsNotNull(obsarioInitializer, "obsarioInitializer");
            Check.IsNotNull(mountLogic, "mountLogic");
            Check.IsNotNull(proxyLocationProvider, "proxyLocationProvider");
            Check.IsNotNull(rootCache, "rootCache");
            Check.IsNotNull(cache, "cache");
            _mountLogic = mountLogic;
            _proxyLocationProvider = proxyLocationProvider;
            _rootCache = rootCache;
            _cache = cache;

            // Caching is turned off here because item lookups go through the item cache in GetItem
            // and GetFolder.
            IsCacheEnabled = false;
            obsarioInitializer.Initialize(); // Required for it to work, apparently
            // This is a static setting, so it applies to every folder server in the process, not
            // just this instance.
            ShellFolderServer.DefaultFolderInitializationOptions = ShellFolderInitializationOptions.AllowRenaming; // To be able to rename items
        }

        public void Mount()
        {
            // A second Mount without a Dismount in between fails this check.
            Check.IsFalse(_mounted, "_mounted");

            // IMPORTANT: do this before doing ShellFolderServer.Start, because it's that method what adds the
            // specific hooking you need. If you do this afterwards, the hooking won't have GUID and won't know
            // which features of the ShellFolderServer to use, which includes the custom OLE drag&drop.
            if (_x64NativeProxy == null)
            {
                // The proxy is kept across Dismount and reused on a later Mount, so it is only
                // added once per server instance.
                _x64NativeProxy = NativeProxy.AddProxy(_proxyLocationProvider.X64ExtensionLocation);
            }

            var c = new ShellFolderConfiguration()
            {
                // Required for custom OLE drag&drop handling, also requires setting ctx.ShellItemProvider when handling INitializeShellItemsBehavior, see ShellFolderServer.MakeShellItemMoniker
                NativeProxy = _x64NativeProxy
            };

            Start(c);

            // The proxy folder id is what the mount logic uses for the registry visibility and
            // order settings.
            _mountLogic.RunPostStartLogic(_x64NativeProxy.FolderId);

            _mounted = true;
        }

        public void Dismount(bool sessionEnding)
        {
            Check.IsTrue(_mounted, "_mounted");

            // Stop runs before the post-stop logic, so forwarding and listening end only after the
            // server has stopped.
            base.Stop();

            // If the proxy was never created, the post-stop logic is skipped entirely.
            if (_x64NativeProxy != null)
            {
                _mountLogic.RunPostStopLogic(_x64NativeProxy.FolderId);
            }

            _mounted = false;
        }

        protected override ShellFolder GetFolderAsRoot(ShellItemIdList idList)
        {
            return _rootCache.GetOrCreateRootFolder(idList);
        }

        protected override ShellItem GetItem(ShellItemIdList idList)
        {
            // A cached item wins over the base lookup.
            if (_cache.TryGetItemFromCache(idList, out ShellItem result))
            {
                return result;
            }
            return base.GetItem(idList);
        }

        protected override ShellFolder GetFolder(ShellItemIdList idList)
        {
            if (_cache.TryGetItemFromCache(idList, out ShellItem result))
            {
                // A cached item that is not a folder yields null here rather than falling back to
                // the base lookup.
                return (result as ShellFolder);
            }
            return base.GetFolder(idList);
        }
    }
}
