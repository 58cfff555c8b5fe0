using System.Collections.Generic;
using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Contracts.FileService.Response
{
    public interface IGetDirectoryInfoResponse
    {
        IReadOnlyList<IFileInfoResult> Results { get; }
    }
}
