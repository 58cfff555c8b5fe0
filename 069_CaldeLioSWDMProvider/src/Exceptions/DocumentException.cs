/*
 * Declares a serializable exception that holds only a message; the protected constructor rebuilds
 * it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeLio.SWDMProvider.Exceptions
{
    [Serializable]
    public class DocumentException : Exception
    {
        public DocumentException(string message) : base(message) { }
        protected DocumentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
