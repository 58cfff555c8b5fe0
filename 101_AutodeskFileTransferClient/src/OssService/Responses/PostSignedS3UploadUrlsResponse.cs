/*
 * Turns a JSON response body into one of two result shapes. The marshaller loads the whole stream
 * into a JObject. ParseToPostSignedS3UploadUrlsResponse chooses the success shape when a size
 * property holds an integer and the failure shape otherwise. The chosen object is wrapped in
 * PostSignedS3UploadUrlsResponse, which records which side is set, and that wrapper becomes the
 * output body.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent.Implementation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.FileTransfer.Client.OssService.Responses
{
    internal class PostSignedS3UploadUrlsResponse
    {
        public PostSignedS3UploadUrlsFailureResponse FailureResponse { get; }

        public PostSignedS3UploadUrlsSuccessResponse SuccessResponse { get; }

        /// <summary>
        /// Each constructor sets exactly one of the two responses and leaves the other null, so
        /// IsSuccess tells callers which one to read.
        /// </summary>
        public bool IsSuccess { get; }

        public PostSignedS3UploadUrlsResponse(PostSignedS3UploadUrlsFailureResponse failureResponse)
        {
            FailureResponse = failureResponse;
            SuccessResponse = null;
            IsSuccess = false;
        }

        public PostSignedS3UploadUrlsResponse(PostSignedS3UploadUrlsSuccessResponse successResponse)
        {
            SuccessResponse = successResponse;
            FailureResponse = null;
            IsSuccess = true;
        }
    }

    internal class PostSignedS3UploadUrlsResponseMarshaller : JsonResponseMarshaller<PostSignedS3UploadUrlsResponse>
    {
        public PostSignedS3UploadUrlsResponseMarshaller()
        {
        }

        protected override async Task MarshalAsync(Http.Fluent.JsonResponse<PostSignedS3UploadUrlsResponse> output, HttpResponseMessage input, CancellationToken ct)
        {
            // The using block disposes the response stream once the JObject has been built and
            // parsed.
            using (var stream = await input.Content.ReadAsStreamAsync().ConfigureAwait(false))
            {
                var jobj = await JObject.LoadAsync(new JsonTextReader(new System.IO.StreamReader(stream)));
                var result = ParseToPostSignedS3UploadUrlsResponse(jobj);
                output.Body = result;
            }
        }

        internal PostSignedS3UploadUrlsResponse ParseToPostSignedS3UploadUrlsResponse(JObject jObject)
        {
            // This test separates the two shapes. Success carries size as a number, and failure
            // carries it as an object or omits it. For example, "size": 1024 is Integer and gives
            // success, while "size": {"expected": 10, "detected": 8} is Object and gives failure.
            // When no property matches, GetProperty returns null, the pattern fails and the
            // failure branch runs.
            if (GetProperty(jObject, "size") is JProperty property && property.Value.Type == JTokenType.Integer)
            {
                // ToObject enforces the Required.Always attributes, so a success body missing
                // bucketKey or location fails here rather than producing a partial object.
                var successResponse = jObject.ToObject<PostSignedS3UploadUrlsSuccessResponse>() ??
                    throw new FileTransferClientException($"ToObject resulted in null {nameof(PostSignedS3UploadUrlsSuccessResponse)} object");

                return new PostSignedS3UploadUrlsResponse(successResponse);
            }
            else
            {
                var failureResponse = jObject.ToObject<PostSignedS3UploadUrlsFailureResponse>() ??
                    throw new FileTransferClientException($"ToObject resulted in null {nameof(PostSignedS3UploadUrlsFailureResponse)} object");
                
                return new PostSignedS3UploadUrlsResponse(failureResponse);
            }
        }

        private static JProperty GetProperty(JObject jObject, string propertyName)
        {
            // The name match ignores case, so "Size" or "SIZE" also count, and only the first
            // match is used.
            return jObject.Properties().FirstOrDefault(x => string.Equals(propertyName, x.Name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
