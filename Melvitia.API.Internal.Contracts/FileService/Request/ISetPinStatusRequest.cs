using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Contracts.FileService.Request
{
    public interface ISetPinStatusRequest
    {
        string Path { get; }

        PinStatus Status { get; }
    }
}
