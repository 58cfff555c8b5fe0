using System.Collections.Generic;
using Melvitia.API.Internal.Contracts.ProjectService.Models;
using Melvitia.API.Internal.Contracts.ProjectService.Response;

namespace Melvitia.API.Internal.Contracts.ProjectService
{
    /// <summary>
    /// Makes the project service's responses, so the handlers don't depend on the wire messages.
    /// </summary>
    public interface IResponseFactory
    {
        IGetMyProjectsResponse CreateGetMyProjectsResponse(IEnumerable<IProject> projects);

        IProject CreateProject(string id, string name, string hubId, string hubName, ProjectType projectType, ProjectStatus status, string? localPath);

        ISubscribeToProjectResponse CreateSubscribeToProjectResponse(bool success, string message);

        IUnsubscribeFromProjectResponse CreateUnsubscribeFromProjectResponse(bool success, string message);
    }
}
