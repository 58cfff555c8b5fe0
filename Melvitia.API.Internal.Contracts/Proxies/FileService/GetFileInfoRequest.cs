using Melvitia.API.Internal.Contracts.FileService.Request;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class GetFileInfoRequest : IGetFileInfoRequest
    {
    }
}
