using System;
using System.Net.Http;

namespace Autodesk.FileTransfer.Client.OssService
{
    /// <summary>
    /// OssServiceApi Exceptions
    /// </summary>
    [Serializable]
    public class OssServiceApiException : ServiceApiException
    {
        /// <summary>
        /// AutodeskServiceApiException initializer in which we parse the response body
        /// </summary>
        public OssServiceApiException(OssServiceApiError error, HttpResponseMessage input)
            : base(input, $"{error}, HTTP status: {input.StatusCode}")
        {
            OssServiceApiError = error;
        }

        /// <summary>
        /// AutodeskServiceApiException initializer in which we parse the response body
        /// </summary>
        public OssServiceApiException(string customErrorCode, HttpResponseMessage input)
            : base(input, $"{customErrorCode}, HTTP status: {input.StatusCode}")
        {
            this.CustomErrorCode = customErrorCode;
        }

        /// <summary>
        /// Constructors for api exception with customErrorCode
        /// </summary>
        /// <param name="customErrorCode"></param>
        /// <param name="input"></param>
        public OssServiceApiException(string customErrorCode, HttpResponseMessage input, Exception innerException) : 
            base(input, $"{customErrorCode}, HTTP status: {input.StatusCode}", innerException)
        {
            CustomErrorCode = customErrorCode;
        }

        /// <summary>
        /// Needed for [Serializable] deserialization; the two properties are not restored from the
        /// serialization info.
        /// </summary>
        protected OssServiceApiException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        {
        }

        /// <summary>
        /// Returns the error details if received from the OssServiceApi
        /// </summary>
        public OssServiceApiError OssServiceApiError { get; }
        
        /// <summary>
        /// Returns the custom error code, if one was given
        /// </summary>
        public string CustomErrorCode { get; }

        public override string ServiceName => "OSS";

        /// <summary>
        /// The custom code wins when it has text; otherwise the parsed service error is used, and
        /// both may be null.
        /// </summary>
        public override string InternalErrorCode => !string.IsNullOrWhiteSpace(CustomErrorCode) ? CustomErrorCode : OssServiceApiError?.ToString();
    }
}
