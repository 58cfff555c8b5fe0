/*
 * Folder metadata that holds only the hub and project ids.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface IFolderMetaData
    {
        string HubId { get; }
        string ProjectId { get; }
    }
}
