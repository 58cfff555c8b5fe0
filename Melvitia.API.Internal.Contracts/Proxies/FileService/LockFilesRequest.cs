using System.Collections.Generic;
using System.Linq;
using Melvitia.API.Internal.Contracts.FileService.Request;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class LockFilesRequest : ILockFilesRequest
    {
        IReadOnlyList<string> ILockFilesRequest.FilePaths => FilePaths.ToList().AsReadOnly();
    }
}
