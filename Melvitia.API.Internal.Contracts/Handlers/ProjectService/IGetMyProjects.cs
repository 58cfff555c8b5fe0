using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.ProjectService.Request;
using Melvitia.API.Internal.Contracts.ProjectService.Response;

namespace Melvitia.API.Internal.ProjectService
{
    /// <summary>Lists the user's projects with their subscription state.</summary>
    public interface IGetMyProjects
    {
        Task<IGetMyProjectsResponse> ExecuteAsync(IGetMyProjectsRequest request);
    }
}
