using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Contracts.FileService.Response
{
    public interface ISetPinStatusResponse
    {
        bool Success { get; }

        string Message { get; }

        int ProcessedFileCount { get; }

        PinStatus Status { get; }
    }
}
