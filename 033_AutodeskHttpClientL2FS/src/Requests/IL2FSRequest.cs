/*
 * The smallest request contract, exposing only a request id.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public interface IL2FSRequest
    {
        string RequestId { get; }
    }
}
