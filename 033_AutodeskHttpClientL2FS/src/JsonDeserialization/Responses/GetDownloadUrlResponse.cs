/*
 * Holds the single download URL from a response, stored unchecked.
 */
namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses
{
    internal class GetDownloadUrlResponse
    {
        public GetDownloadUrlResponse(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
