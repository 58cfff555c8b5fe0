/*
 * Pairs a folder id string with its canonical file permission. The id is passed to a null check
 * before it is stored.
 */
using Autodesk.Extensions;

namespace Melvitia.RemoteFileSystem.Contracts
{
    public sealed class RemoteFolderPermission
    {
        public RemoteFolderPermission(string folderId, CanonicalFilePermission permission)
        {
            Check.IsNotNull(folderId, nameof(folderId));

            FolderId = folderId;
            Permission = permission;
        }

        public string FolderId { get; }

        public CanonicalFilePermission Permission { get; }
    }
}
