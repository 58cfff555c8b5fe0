using System.Net.Http;

namespace Autodesk.Http.JsonApi
{
    /// <summary>
    /// A call to a JSON:API service answered with a failure status; <see cref="JsonApiError"/> holds the
    /// error document the service sent.
    /// </summary>
    public class JsonApiException : HttpResponseException
    {
        public JsonApiException(HttpResponseMessage response, JsonApiError? jsonApiError)
            : base(response)
        {
            JsonApiError = jsonApiError;
        }

        public JsonApiError? JsonApiError { get; }
    }
}
