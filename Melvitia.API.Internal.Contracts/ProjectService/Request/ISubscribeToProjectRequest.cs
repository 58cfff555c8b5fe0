namespace Melvitia.API.Internal.Contracts.ProjectService.Request
{
    public interface ISubscribeToProjectRequest
    {
        string ProjectId { get; }
    }
}
