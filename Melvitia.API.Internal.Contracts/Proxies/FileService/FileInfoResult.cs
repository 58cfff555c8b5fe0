using Melvitia.API.Internal.Contracts.FileService.Models;
using Melvitia.API.Internal.Contracts.FileService.Response;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class FileInfoResult : IFileInfoResult
    {
        IGetFileInfoResponse IFileInfoResult.Info => Info;
    }
}
