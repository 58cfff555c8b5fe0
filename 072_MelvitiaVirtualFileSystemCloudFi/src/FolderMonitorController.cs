using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Switches the drives' monitoring of local changes (watcher and Cloud Files callbacks) on and off; on at start.
    /// </summary>
    internal sealed class FolderMonitorController : IFolderMonitorController
    {
        private volatile bool _enabled = true;

        public bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }
    }
}
