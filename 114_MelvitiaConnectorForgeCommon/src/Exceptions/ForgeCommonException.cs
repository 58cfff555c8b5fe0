/*
 * Serializable exception type offering the standard constructors: none, a message, a message with
 * an inner cause, and the protected one used during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Connector.Forge.Common.Exceptions
{
    [Serializable]
    public class ForgeCommonException : Exception
    {
        public ForgeCommonException() { }
        public ForgeCommonException(string message) : base(message) { }
        public ForgeCommonException(string message, Exception inner) : base(message, inner) { }
        protected ForgeCommonException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
