/*
 * Project metadata: original project URN, hub id and project id.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface IProjectMetaData
    {
        string OriginalProjectUrn { get; }
        string HubId { get; }
        string ProjectId { get; }
    }
}
