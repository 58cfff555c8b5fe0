/*
 * Wraps one remote folder and exposes it as ISingleFolderResponse.
 */
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts.Responses
{
    public sealed record SingleFolderResponse(IRemoteFolder ResultFolder) : ISingleFolderResponse;
}
