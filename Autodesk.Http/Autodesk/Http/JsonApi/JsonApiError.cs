namespace Autodesk.Http.JsonApi
{
    /// <summary>The error side of a failed JSON:API call: the answer as it was read.</summary>
    public sealed class JsonApiError
    {
        public JsonApiError(JsonApiResponse? jsonApiResponse)
        {
            JsonApiResponse = jsonApiResponse;
        }

        public JsonApiResponse? JsonApiResponse { get; }
    }
}
