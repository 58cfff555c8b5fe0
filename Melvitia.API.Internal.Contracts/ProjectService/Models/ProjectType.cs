namespace Melvitia.API.Internal.Contracts.ProjectService.Models
{
    public enum ProjectType
    {
        Unknown,
        Fusion,
        BIMDocs,
    }
}
