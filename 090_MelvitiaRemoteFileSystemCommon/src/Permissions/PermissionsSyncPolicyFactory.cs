using Melvitia.Common.Contracts.Storage;

namespace Melvitia.RemoteFileSystem.Common.Permissions
{
    /// <summary>Policies that sync permissions at most once per the configured permission sync interval.</summary>
    public sealed class PermissionsSyncPolicyFactory : IPermissionsSyncPolicyFactory
    {
        private readonly IViewDownloadSettings _settings;

        public PermissionsSyncPolicyFactory(IViewDownloadSettings settings)
        {
            _settings = settings;
        }

        public IPermissionsSyncPolicy Create() => new PermissionsSyncPolicy(_settings.SyncInterval);
    }
}
