/*
 * Maps the failure shape of the upload-URLs response: upload key, status, reason, per-part details
 * and an optional expected-versus-detected size object.
 */
using System.Collections.Generic;
using Autodesk.FileTransfer.Client.OssService.Responses.Attributes;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Responses
{
    internal class PostSignedS3UploadUrlsFailureResponse
    {
	    [JsonProperty("uploadKey", Required = Required.Always)]
        public string UploadKey { get; }

        [JsonProperty("status", Required = Required.Always)]
        public string Status { get; }

        [JsonProperty("reason", Required = Required.Always)]
        public string Reason { get; }

        [JsonProperty("size", Required = Required.Default)]
        public PostSignedS3UploadUrlsSize Size { get; }

        [JsonProperty("parts", Required = Required.Always)]
        public List<PostSignedS3UploadUrlsPart> Parts { get; }

        /// <summary>
        /// The constructor validates nothing. Presence of uploadKey, status, reason and parts rests
        /// only on Required.Always during deserialization, and size stays null when the key is
        /// absent.
        /// </summary>
        [JsonConstructor]
        public PostSignedS3UploadUrlsFailureResponse(string uploadKey, string status, string reason,
		    PostSignedS3UploadUrlsSize size, List<PostSignedS3UploadUrlsPart> parts)
        {
            UploadKey = uploadKey;
            Status = status;
            Reason = reason;
            Parts = parts;
            Size = size;
        }
    }
}
