/*
 * Decides whether a permission level grants at least upload rights: Upload, Edit and FullControl
 * count, and every other value, including ones not listed, does not.
 */
namespace Melvitia.Core.Permissions
{
    internal static class CanonicalFilePermissionExtensions
    {
        internal static bool IsUploadOrHigher(this Melvitia.RemoteFileSystem.Contracts.CanonicalFilePermission permission)
        {
            return permission switch
            {
                Melvitia.RemoteFileSystem.Contracts.CanonicalFilePermission.Upload => true,
                Melvitia.RemoteFileSystem.Contracts.CanonicalFilePermission.Edit => true,
                Melvitia.RemoteFileSystem.Contracts.CanonicalFilePermission.FullControl => true,
                _ => false,
            };
        }
    }
}
