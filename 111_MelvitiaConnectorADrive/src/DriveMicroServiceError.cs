/*
 * The error body returned by the drive microservice. It is deserialized through the
 * JsonConstructor into read-only properties, and ToString formats it for logs.
 */
using Newtonsoft.Json;

namespace Melvitia.Connector.ADrive
{
    internal class DriveMicroServiceError
    {
        [JsonProperty("errorCode")]
        public string ErrorCode { get; }

        [JsonProperty("errorClass")]
        public string ErrorClass { get; }

        [JsonProperty("message")]
        public string Message { get; }

        /// <summary>
        /// Null fields appear as empty text, because string concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return "DriveMicroService ErrorCode: " + ErrorCode +
                   ", DriveMicroService ErrorClass: " + ErrorClass +
                   ", DriveMicroService Message: " + Message;
        }

        [JsonConstructor]
        public DriveMicroServiceError(string errorCode, string errorClass, string message)
        {
            ErrorCode = errorCode;
            ErrorClass = errorClass;
            Message = message;
        }
    }
}
