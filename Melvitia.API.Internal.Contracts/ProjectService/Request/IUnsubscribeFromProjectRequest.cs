namespace Melvitia.API.Internal.Contracts.ProjectService.Request
{
    public interface IUnsubscribeFromProjectRequest
    {
        string ProjectId { get; }
    }
}
