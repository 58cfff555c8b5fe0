/*
 * Identifies the collection and file system that a request targets.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public interface IL2FSContext
    {
        string CollectionId { get; }

        string FileSystemId { get; }
    }
}
