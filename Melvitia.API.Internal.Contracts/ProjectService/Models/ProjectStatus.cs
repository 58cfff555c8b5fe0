namespace Melvitia.API.Internal.Contracts.ProjectService.Models
{
    public enum ProjectStatus
    {
        Unknown,
        NotSubscribed,
        Verifying,
        Subscribed,
        Error,
    }
}
