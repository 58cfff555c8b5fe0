using System.Collections.Generic;
using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Contracts.FileService.Response
{
    public interface IUnlockFilesResponse
    {
        IReadOnlyList<IFileOperationResult> Results { get; }
    }
}
