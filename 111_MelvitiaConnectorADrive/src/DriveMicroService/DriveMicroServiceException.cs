/*
 * Failure type raised for drive service calls. It carries the parsed service error next to the
 * HTTP response. Each constructor builds its message from the error, an optional caller message
 * and the status code. For example, the marshaller's parse-failure path produces "Failed to parse
 * response body, {error}, HTTP status: BadRequest".
 */
using System;
using System.Net.Http;
using Autodesk.Http.Fluent.Implementation;
namespace Melvitia.Connector.ADrive.DriveMicroService
{
    internal class DriveMicroServiceException : FluentRestException
    {
        /// <summary>
        /// Holds the deserialized error body; when the body could not be parsed, the marshaller
        /// passes an error whose three fields are null.
        /// </summary>
        public DriveMicroServiceError DriveMicroServiceError { get; }

        public DriveMicroServiceException(DriveMicroServiceError error, HttpResponseMessage input) : base(input, string.Format("{0}, HTTP status: {1}", error, input.StatusCode))
        {
            DriveMicroServiceError = error;
        }
        public DriveMicroServiceException(DriveMicroServiceError error, HttpResponseMessage input, string message) : base(input, string.Format("{0}, {1}, HTTP status: {2}", message, error, input.StatusCode))
        {
            DriveMicroServiceError = error;
        }
        public DriveMicroServiceException(DriveMicroServiceError error, HttpResponseMessage input, string message, Exception innerException) : base(input, string.Format("{0}, {1}, HTTP status: {2}", message, error, input.StatusCode), innerException)
        {
            DriveMicroServiceError = error;
        }
    }
}
