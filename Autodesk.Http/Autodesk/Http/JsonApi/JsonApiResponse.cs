using Autodesk.JsonApi.Model;

namespace Autodesk.Http.JsonApi
{
    /// <summary>A JSON:API answer: its document (data, included resources, errors).</summary>
    public sealed class JsonApiResponse
    {
        public JsonApiResponse(ApiDocument? document)
        {
            Document = document;
        }

        public ApiDocument? Document { get; }
    }
}
