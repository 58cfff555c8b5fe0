namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity
{
    /// <summary>Reads the identity a file or folder had when it was last downloaded or uploaded.</summary>
    internal interface IFileIdentityManager
    {
        FileIdentityMetadataManager.FileIdentityMetadata ReadMetadata(string path);
    }
}
