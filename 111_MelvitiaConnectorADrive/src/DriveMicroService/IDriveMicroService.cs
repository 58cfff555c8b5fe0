/*
 * Contract for the drive service client; it extends IDisposable so a container or caller can
 * dispose it. Both calls take an optional cancellation token and return the JSON response wrapper,
 * not just the model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;
using Melvitia.Connector.ADrive.DriveMicroService.Requests;
using Melvitia.Connector.ADrive.DriveMicroService.Responses;
namespace Melvitia.Connector.ADrive.DriveMicroService
{
    internal interface IDriveMicroService : IDisposable
    {
        Task<JsonResponse<DriveInfoResponse>> GetDriveInfoAsync(DriveMicroServiceRequest request, CancellationToken cancellationToken = default);
        Task<JsonResponse<GetPrivateFolderSharesResponse>> GetPrivateFolderShares(GetPrivateFolderSharesRequest request, CancellationToken cancellationToken = default);
    }
}
