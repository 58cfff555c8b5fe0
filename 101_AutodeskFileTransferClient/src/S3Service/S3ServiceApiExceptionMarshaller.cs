using Autodesk.Http.Fluent.Implementation;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace Autodesk.FileTransfer.Client.S3Service
{
    internal class S3ServiceApiExceptionMarshaller : IExceptionMarshaller
    {
        /// <summary>
        /// Never throws. Any read or parse failure becomes an S3ServiceApiException that wraps the
        /// cause.
        /// </summary>
        public virtual async Task<FluentRestException> GetException(HttpResponseMessage http)
        {
            try
            {
                string messageResponseString = await http.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);

                var stringReader = new StringReader(messageResponseString);
                var xmlReader = XmlReader.Create(stringReader);

                // Scan exhaustively to find an element named "Error" in namespace ""
                xmlReader.ReadToFollowing("Error");

                var xmlSerializer = new XmlSerializer(typeof(S3ServiceApiError));

                // If no Error element was found, the reader is at end of input and Deserialize
                // throws, which the catch below handles.
                var error = (S3ServiceApiError)xmlSerializer.Deserialize(xmlReader);

                return new S3ServiceApiException(error, http);
            }
            catch (Exception ex)
            {
                // If we can't parse the response into an S3 error, create a new one explaining why
                return new S3ServiceApiException("Failed to parse response body", http, ex);
            }
        }
    }
}
