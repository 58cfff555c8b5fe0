using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Storage.Client.Entities;
using Autodesk.Storage.Client.Responses;

namespace Autodesk.Storage.Client
{
    public interface IStorageClient : IDisposable
    {
        /// <summary>Size, hash and type of a stored object; a failure status throws <see cref="StorageClientException"/>.</summary>
        Task<StorageResponse<ObjectDetails>> GetObjectDetailsAsync(GetObjectDetailsRequest request, CancellationToken ct = default);
    }
}
