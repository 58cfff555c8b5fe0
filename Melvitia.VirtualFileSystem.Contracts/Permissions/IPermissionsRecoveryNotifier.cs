namespace Melvitia.VirtualFileSystem.Contracts.Permissions
{
    /// <summary>Told when a cloud change could not be applied in a folder, so its permissions are fetched again.</summary>
    public interface IPermissionsRecoveryNotifier
    {
        void NotifyApplyFailed(string parentFolderUrn);
    }
}
