using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Specifies the exception that is thrown for errors related to synchronizing end-points.
    /// </summary>
    [Serializable]
    public class SynchronizationException : Exception
    {
        /// <summary>
        /// Gets the common prefix, SYN.
        /// </summary>
        public const string Prefix = "SYN";


        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationException"/> class.
        /// </summary>
        public SynchronizationException()
            : base("SYN0001: SynchronizationException exception.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationException"/> class.
        /// </summary>
        /// <param name="message">The optionally localized message, with SYNxxxx code if appropriate.</param>
        public SynchronizationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationException"/> class..
        /// </summary>
        /// <param name="message">The optionally localized message, with SYNxxxx code if appropriate.</param>
        /// <param name="innerException">A related <see cref="Exception"/> or <see langword="null"/>.</param>
        public SynchronizationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationException"/> class.
        /// </summary>
        /// <param name="innerException">A related <see cref="Exception"/> or <see langword="null"/>.</param>
        public SynchronizationException(Exception innerException)
            : base(null, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationException"/> class..
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination..</param>
        protected SynchronizationException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>
        /// Extracts a possibly existing code for a given message.
        /// </summary>
        /// <param name="message">The full message, possibly null.</param>
        /// <returns>The code or -1 for no code.</returns>
        public static int GetCode(string message)
        {
            // Codes are read from messages shaped as "SYN" plus digits plus a colon, such as
            // "SYN0001: ...", which gives 1.
            if (message == null) return -1;
            if (!message.StartsWith(Prefix, StringComparison.Ordinal)) return -1;

            // The colon search starts after the prefix, so the digits lie between them.
            var colon = message.IndexOf(':', Prefix.Length);
            if (colon < 0) return -1;

            // NumberStyles.None allows only digits; signs, spaces or an empty span make the parse
            // fail and return -1.
            if (int.TryParse(message.Substring(Prefix.Length, colon - Prefix.Length), NumberStyles.None,
                CultureInfo.InvariantCulture, out var result))
                return result;
            return -1;
        }

        /// <summary>
        /// Gets a possibly existing code.
        /// </summary>
        public int Code => GetCode(Message);
    }
}
