using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class LockFileResult : IFileOperationResult
    {
        string? IFileOperationResult.ErrorMessage => ErrorMessage.Length == 0 ? null : ErrorMessage;
    }
}
