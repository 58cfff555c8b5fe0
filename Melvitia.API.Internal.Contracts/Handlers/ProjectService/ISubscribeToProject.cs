using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.ProjectService.Request;
using Melvitia.API.Internal.Contracts.ProjectService.Response;

namespace Melvitia.API.Internal.ProjectService
{
    /// <summary>Subscribes the drive of a project to it.</summary>
    public interface ISubscribeToProject
    {
        Task<ISubscribeToProjectResponse> ExecuteAsync(ISubscribeToProjectRequest request);
    }
}
