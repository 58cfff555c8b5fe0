/*
 * Wraps a remote file as a referenced file with its reference id, checked-in paths and an optional
 * path-changed flag.
 */
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface IFormaFactory
    {
        IReferencedRemoteFile CreateReferencedRemoteFile(
                IRemoteFile item,
                string referenceId,
                string checkedInChildPath,
                string checkedInParentFolder,
                bool? hasPathChanged);
    }
}
