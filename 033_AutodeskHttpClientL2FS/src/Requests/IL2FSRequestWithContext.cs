/*
 * A request that also carries the collection and file system it targets.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public interface IL2FSRequestWithContext : IL2FSRequest
    {
        IL2FSContext Context { get; }
    }
}
