/*
 * Carries an S3 failure as either a parsed S3 error body or a custom code string, one per
 * constructor. InternalErrorCode reports whichever is present, with the custom code taking
 * priority.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;

namespace Autodesk.FileTransfer.Client.S3Service
{
    /// <summary>
    /// Exception specifically thrown for S3 service API errors.
    /// Possible status codes for these endpoints are listed in docstring
    /// preceding <see cref="IS3ServiceApi"/>
    /// </summary>
    [Serializable]
    public class S3ServiceApiException : ServiceApiException
    {
        /// <summary>
        /// The message embeds the error's ToString, e.g. "S3ServiceApi Code: X, S3ServiceApi
        /// Message: Y, HTTP status: Forbidden".
        /// </summary>
        public S3ServiceApiException(S3ServiceApiError error, HttpResponseMessage input)
            : base(input, $"{error}, HTTP status: {input.StatusCode}")
        {
            S3ServiceApiError = error;
        }

        public S3ServiceApiException(string customErrorCode, HttpResponseMessage input)
            : base(input, $"{customErrorCode}, HTTP status: {input.StatusCode}")
        {
            CustomErrorCode = customErrorCode;
        }

        public S3ServiceApiException(string customErrorCode, HttpResponseMessage input, Exception innerException)
            : base(input, $"{customErrorCode}, HTTP status: {input.StatusCode}", innerException)
        {
            CustomErrorCode = customErrorCode;
        }

        /// <summary>
        /// After deserialization CustomErrorCode is null and the error is empty, so
        /// InternalErrorCode returns "S3ServiceApi Code: , S3ServiceApi Message: " rather than
        /// null.
        /// </summary>
        protected S3ServiceApiException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            S3ServiceApiError = new S3ServiceApiError(null, null);
        }

        public S3ServiceApiError S3ServiceApiError { get; }

        public string CustomErrorCode { get; }

        public override string ServiceName => "S3";

        /// <summary>
        /// A non-blank custom code such as "Failed to parse response body" wins; a blank or null
        /// one falls back to the error text, and null if there is no error.
        /// </summary>
        public override string InternalErrorCode => string.IsNullOrWhiteSpace(CustomErrorCode) ? S3ServiceApiError?.ToString() : CustomErrorCode;
    }
}
