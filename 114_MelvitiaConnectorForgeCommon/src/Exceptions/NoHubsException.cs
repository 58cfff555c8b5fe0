/*
 * Serializable exception exposing the conventional constructors, including the protected
 * SerializationInfo and StreamingContext one used when the exception is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Connector.Forge.Common.Exceptions
{
    [Serializable]
    public class NoHubsException : Exception
    {
        public NoHubsException() { }
        public NoHubsException(string message) : base(message) { }
        public NoHubsException(string message, Exception inner) : base(message, inner) { }
        protected NoHubsException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
