/*
 * Defines the exception raised when sign-on operations run before a client exists. It provides the
 * usual constructors, with or without a message and inner exception, plus the protected
 * serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    public class SingleSignOnNotInitializedException : Exception
    {
        public SingleSignOnNotInitializedException()
        {
        }

        public SingleSignOnNotInitializedException(string message) : base(message)
        {
        }

        public SingleSignOnNotInitializedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected SingleSignOnNotInitializedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
