namespace Melvitia.RemoteFileSystem.Common.Permissions
{
    /// <summary>Gives each sync client a policy of its own.</summary>
    public interface IPermissionsSyncPolicyFactory
    {
        IPermissionsSyncPolicy Create();
    }
}
