using System;
using System.Runtime.Serialization;

namespace Melvitia.DiagnosticLogs
{
    /// <summary>
    /// An exception type to be thrown if there is an exception while creating
    /// the diagnostic logs
    /// </summary>
    [Serializable]
    public sealed class DiagnosticLogsCreationException : Exception
    {
        /// <inheritdoc/>
        public DiagnosticLogsCreationException()
        {
        }

        /// <inheritdoc/>
        public DiagnosticLogsCreationException(string message) : base(message)
        {
        }

        /// <inheritdoc/>
        public DiagnosticLogsCreationException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        /// <inheritdoc/>
        public DiagnosticLogsCreationException(Exception innerException) :
            this(string.Empty, innerException)
        {
        }

        private DiagnosticLogsCreationException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }

        /// <summary>
        /// With only an inner exception the base message is empty, so the inner message is returned
        /// to keep the text informative.
        /// </summary>
        public override string Message
        {
            get
            {
                // When only an inner exception is set, the message is blank and will just repeat the custom message and
                // give no information to help diagnose the problem, besides a type name which is already known
                if (string.IsNullOrEmpty(base.Message) && InnerException != null)
                    return InnerException.Message;

                return base.Message;
            }
        }
    }
}
