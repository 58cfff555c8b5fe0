/*
 * Exception that holds the error text of a failed property-definition lookup. Only the
 * message-only constructor is not marked Obsolete.
 */
using JALVIREX.Providers.Contracts;
using System;
using System.Runtime.Serialization;
using System.Security;

namespace JALVIREX.SDK.Common
{
    [Serializable]
    public sealed class FilePropertyDefinitionException : Exception, IFilePropertyDefinitionException
    {
        [Obsolete]
        public FilePropertyDefinitionException() : base()
        {
        }

        public FilePropertyDefinitionException(string message) : base(message)
        {
        }

        [Obsolete]
        public FilePropertyDefinitionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor that runtime serialization of this [Serializable] type
        /// needs.
        /// </summary>
        [SecuritySafeCritical]
        private FilePropertyDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
