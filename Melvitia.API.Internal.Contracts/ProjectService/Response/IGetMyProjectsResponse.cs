namespace Melvitia.API.Internal.Contracts.ProjectService.Response
{
    public interface IGetMyProjectsResponse
    {
    }
}
