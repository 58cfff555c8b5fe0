/*
 * Declares a serializable exception that carries just a message, with a protected
 * SerializationInfo constructor so formatters can restore an instance.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeLio.SWDMProvider.Exceptions
{
    [Serializable]
    public class DocumentManagerApplicationException : Exception
    {
        public DocumentManagerApplicationException(string message) : base(message) { }
        protected DocumentManagerApplicationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
