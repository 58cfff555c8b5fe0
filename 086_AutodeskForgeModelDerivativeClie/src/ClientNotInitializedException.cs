/*
 * Defines a serializable exception with the usual four constructors; the protected one restores
 * the message and inner exception from stored data when the exception is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Autodesk.Forge.Model.Derivative.Client
{
    [Serializable]
    public class ClientNotInitializedException : Exception
    {
        public ClientNotInitializedException()
        {
        }

        public ClientNotInitializedException(string message) : base(message)
        {
        }

        public ClientNotInitializedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ClientNotInitializedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
