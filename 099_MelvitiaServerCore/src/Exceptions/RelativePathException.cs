namespace Melvitia.Server.Core.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception describing issue with Relative Path.
    /// </summary>
    [Serializable]
    public class RelativePathException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RelativePathException"/> class.
        /// </summary>
        public RelativePathException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RelativePathException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public RelativePathException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelativePathException"/> class.
        /// </summary>
        /// <param name="serializationInfo">The serialization info.</param>
        /// <param name="context">The context.</param>
        protected RelativePathException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RelativePathException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The inner exception.</param>
        public RelativePathException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
