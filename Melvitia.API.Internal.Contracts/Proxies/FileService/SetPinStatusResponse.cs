using Melvitia.API.Internal.Contracts.FileService.Response;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class SetPinStatusResponse : ISetPinStatusResponse
    {
        Contracts.FileService.Models.PinStatus ISetPinStatusResponse.Status => Status.ToContract();
    }
}
