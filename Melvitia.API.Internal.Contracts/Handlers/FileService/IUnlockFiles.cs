using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;

namespace Melvitia.API.Internal.FileService
{
    /// <summary>
    /// Contract for unlocking a batch of files, with one result returned per requested path.
    /// </summary>
    public interface IUnlockFiles
    {
        Task<IUnlockFilesResponse> ExecuteAsync(ILockFilesRequest request);
    }
}
