/*
 * An exception type derived from DriveMicroServiceException that carries a DriveMicroServiceError
 * and the HttpResponseMessage that produced it. Its constructors pass the error, the response and
 * an optional message and inner exception straight to the base.
 */
using System;
using System.Net.Http;

namespace Melvitia.Connector.ADrive.DriveMicroService
{
    internal class UserDoesNotHaveDriveException : DriveMicroServiceException
    {
        public UserDoesNotHaveDriveException(DriveMicroServiceError error, HttpResponseMessage input)
            : base(error, input) { }

        public UserDoesNotHaveDriveException(DriveMicroServiceError error, HttpResponseMessage input, string message)
            : base(error, input, message) { }

        public UserDoesNotHaveDriveException(DriveMicroServiceError error, HttpResponseMessage input, string message, Exception innerException)
            : base(error, input, message, innerException) { }
    }
}
