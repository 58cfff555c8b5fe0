/*
 * File metadata: hub, project, parent folder URN, name, and storage and version URNs.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface IFileMetaData
    {
        string HubId { get; }
        string ProjectId { get; }
        string ParentFolderUrn { get; }
        string Name { get; }
        string StorageUrn { get; }
        string VersionUrn { get; }
    }
}
