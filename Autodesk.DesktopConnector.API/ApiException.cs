using System;

namespace Autodesk.DesktopConnector.API
{
    /// <summary>
    /// A call to the desktop connector's API failed: the service could not be reached or it answered with a fault.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
