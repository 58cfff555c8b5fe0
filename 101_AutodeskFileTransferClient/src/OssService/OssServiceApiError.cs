using System;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService
{
    /// <remarks>
    /// Container for OSS Service Api Errors
    /// </remarks>
    [Serializable]
    public class OssServiceApiError
    {
        /// <summary>
        /// OssServiceApi Error Code
        /// </summary>
        [JsonProperty("errorCode")]
        public string ErrorCode { get; }
        
        /// <summary>
        /// OssServiceApi Developer Message
        /// </summary>
        [JsonProperty("developerMessage")]
        public string DeveloperMessage { get; }
        
        /// <summary>
        /// OssServiceApi More Info
        /// </summary>
        [JsonProperty("moreInfo")]
        public string MoreInfo { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"OssServiceApi ErrorCode: {ErrorCode}, OssServiceApi DeveloperMessage: {DeveloperMessage}, OssServiceApi MoreInfo: {MoreInfo}";
        }

        /// <summary>
        /// Properties are get-only, so Json.NET fills them through this constructor by matching
        /// parameter names to the JSON fields.
        /// </summary>
        [JsonConstructor]
        public OssServiceApiError(string errorCode, string developerMessage, string moreInfo)
        {
            ErrorCode = errorCode;
            DeveloperMessage = developerMessage;
            MoreInfo = moreInfo;
        }
    }
}
