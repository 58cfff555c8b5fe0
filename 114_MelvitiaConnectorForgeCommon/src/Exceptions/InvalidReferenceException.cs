/*
 * Exception type following the common pattern: parameterless, message-only, message and inner
 * exception, plus a protected constructor that rebuilds the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Connector.Forge.Common.Exceptions
{
    [Serializable]
    public class InvalidReferenceException : Exception
    {
        public InvalidReferenceException() { }
        public InvalidReferenceException(string message) : base(message) { }
        public InvalidReferenceException(string message, Exception inner) : base(message, inner) { }
        protected InvalidReferenceException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
