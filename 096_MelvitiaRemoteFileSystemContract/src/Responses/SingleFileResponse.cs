/*
 * Wraps one remote file returned by a single-file request.
 */
namespace Melvitia.RemoteFileSystem.Contracts.Responses
{
    public sealed record SingleFileResponse(IRemoteFile ResultFile);
}
