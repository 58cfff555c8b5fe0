using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.ProjectService.Request;
using Melvitia.API.Internal.Contracts.ProjectService.Response;

namespace Melvitia.API.Internal.ProjectService
{
    /// <summary>Ends the subscription of a project.</summary>
    public interface IUnsubscribeFromProject
    {
        Task<IUnsubscribeFromProjectResponse> ExecuteAsync(IUnsubscribeFromProjectRequest request);
    }
}
