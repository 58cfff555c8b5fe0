namespace Melvitia.API.Internal.Contracts.ProjectService.Request
{
    public interface IGetMyProjectsRequest
    {
    }
}
