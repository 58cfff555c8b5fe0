/*
 * Exception with the usual four constructors: empty, message, message plus inner exception, and
 * the protected serialization constructor that the [Serializable] attribute relies on.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Connector.Forge.Common.Exceptions
{
    [Serializable]
    public class DeleteFailedException : Exception
    {
        public DeleteFailedException() { }
        public DeleteFailedException(string message) : base(message) { }
        public DeleteFailedException(string message, Exception inner) : base(message, inner) { }
        protected DeleteFailedException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
