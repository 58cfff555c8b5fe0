namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    /// <summary>What the local file system says of a file.</summary>
    public interface IOperatingSystemInfo
    {
        string Name { get; }

        long FileSize { get; }
    }
}
