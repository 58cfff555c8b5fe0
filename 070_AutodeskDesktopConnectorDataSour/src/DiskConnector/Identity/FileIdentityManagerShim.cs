namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity
{
    /// <summary>The identity manager that reads the metadata files next to the files.</summary>
    internal sealed class FileIdentityManagerShim : IFileIdentityManager
    {
        public FileIdentityMetadataManager.FileIdentityMetadata ReadMetadata(string path)
        {
            return FileIdentityMetadataManager.ReadMetadata(path);
        }
    }
}
