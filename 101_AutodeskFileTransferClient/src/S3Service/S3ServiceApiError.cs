using System;
using System.Xml.Serialization;

namespace Autodesk.FileTransfer.Client.S3Service
{
    /// <summary>
    /// This is the S3 error that we get, if the request to the storage service fails.
    /// AWS's S3 error message of response is of the format: https://docs.aws.amazon.com/AmazonS3/latest/API/ErrorResponses.html
    /// <Error>
    ///   <Code>InvalidArgument</Code>
    ///   <Message>Must be cut on part boundaries.  Part Size must be multiple of 1048576,  islast=false</Message>
    /// </Error>
    /// </summary>
    [Serializable]
    [XmlRoot("Error")]
    public class S3ServiceApiError
    {
        /// <summary>
        /// Element names match the S3 XML error body, which XmlSerializer maps by these attributes.
        /// </summary>
        [XmlElement("Code")]
        public string Code { get; set; }

        [XmlElement("Message")]
        public string Message { get; set; }

        public override string ToString()
        {
            return $"S3ServiceApi Code: {Code}, S3ServiceApi Message: {Message}";
        }


        public S3ServiceApiError(string code, string message)
        {
            Code = code;
            Message = message;
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor, and it can be private.
        /// </summary>
        private S3ServiceApiError() { }
    }
}
