/*
 * Wraps a referenced remote file with its reference id and a needs-fixing flag.
 */
namespace Melvitia.RemoteFileSystem.Contracts;

public interface IReferencedRemoteFile
{
    IRemoteFile Item { get; }

    bool NeedsFixing { get; }

    string ReferenceId { get; }
}
