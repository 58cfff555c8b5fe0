namespace Melvitia.Derivative.Services
{
    using Autodesk.Derivatives.Client.Entities;

    /// <summary>
    /// Names and sorts the resources of a derivative manifest for downloading.
    /// </summary>
    public interface IDerivativeUtilityService
    {
        string? GetDerivativeFileName(string? fileName, string outputUrn);

        bool IsDownloadableResource(DesignTreeResourceNode resource);

        string GenerateResourcePath(string outputPath, string resourceUrn);

        bool IsConsumableResourceType(DesignTreeResourceNode resource);
    }
}
