using System.Net;

namespace Autodesk.Storage.Client.Responses
{
    /// <summary>
    /// A successful answer: its status and its body.
    /// </summary>
    public class StorageResponse<T>
    {
        public HttpStatusCode StatusCode { get; set; }

        public T Body { get; set; } = default!;
    }
}
