using System;
using System.Globalization;
using System.Runtime.Serialization;
using callback.ShellBoost.Core.WindowsShell;
using callback.CBFSShell;

namespace callback.ShellBoost.Core
{
    ///
    /// <summary>
    ///     The exception that is thrown when a OBSARIO Shell error occurs.
    /// </summary>
    ///
    [Serializable]
    public class ShellBoostException : CBFSShellException
    {
        /// <summary>
        /// Follows the "SHB" + digits + ":" layout that GetCode parses, so Code on an exception
        /// with this message yields 55.
        /// </summary>
        internal const string sErrorMsgNotInstalled =
            "SHB0055: Proxy DLL not installed properly.";

        /// <summary>Prefix of a ShellBoost error message.</summary>
        public const string Prefix = "SHB";

        /// <summary>
        /// 	Initializes a new instance of the <see cref="ShellBoostException"/>
        /// 	class.
        /// </summary>
        public ShellBoostException()
            : base("SHB0001: OBSARIO Shell exception.")
        {
        }

        /// <summary>
        /// 	Initializes a new instance of the <see cref="ShellBoostException"/>
        /// 	class using a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ShellBoostException(string message)
            : base(message)
        {
        }

        /// <overloads>
        /// 	Initializes a new instance of the <see cref="ShellBoostException"/>
        /// 	class using a specified error description and a reference to the
        /// 	inner exception that is the cause of this exception.
        /// </overloads>
        /// <summary>
        /// 	Initializes a new instance of the <see cref="ShellBoostException"/>
        /// 	class using a specified error description and a reference to the
        /// 	inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">
        /// 	The exception that is the cause of the current exception. If the
        /// 	<paramref name="innerException"/> parameter is not a null reference,
        /// 	the current exception is raised in a catch block that handles the
        /// 	inner exception.
        /// </param>
        public ShellBoostException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="ShellBoostException"/> class using a reference to the
        ///     inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">
        ///     The exception that is the cause of the current exception. If the
        ///     <paramref name="innerException"/> parameter is not a null
        ///     reference, the current exception is raised in a catch block that
        ///     handles the inner exception.
        /// </param>
        public ShellBoostException(Exception innerException)
            : base(null, innerException)
        {
        }

        /// <summary>
        /// 	Initializes a new instance of the <see cref="ShellBoostException"/>
        /// 	class with serialized data.
        /// </summary>
        /// <param name="info">
        /// 	The <see cref="SerializationInfo"/> that holds the serialized
        /// 	object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// 	The contextual information about the source or destination.
        /// </param>
        protected ShellBoostException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        ///     Returns the ShellBoost code, regardless of whether the ShellBoost
        ///     exception is thrown or not.
        /// </summary>
        /// <value>
        ///     The ShellBoost error code if the error message is in the correct
        ///     format, or -1 if the message is null or is not in the ShellBoost
        ///     error message format.
        /// </value>
        public static int GetCode(string message)
        {
            if (message == null) return -1;
            // Ordinal comparison keeps the prefix match independent of the current culture.
            if (!message.StartsWith(Prefix, StringComparison.Ordinal)) return -1;
            var start = Prefix.Length;
            // The colon search starts after the prefix. For "SHB0055: ..." start is 3 and IndexOf
            // returns 7.
            var len = message.IndexOf(':', start);
            if (len < 0) return -1;
            int r;
            // Turns the colon index into a digit count. In the example 7 - 3 = 4, so the substring
            // is "0055".
            len -= start;
            // NumberStyles.None accepts digits only. Leading zeros parse, so "0055" gives 55. A
            // sign, spaces, an empty run as in "SHB:", or a value beyond Int32 range all make
            // TryParse fail.
            if (Int32.TryParse(message.Substring(start, len),
                    NumberStyles.None, CultureInfo.InvariantCulture, out r))
                return r;

            // Reached when the text between prefix and colon is not a plain non-negative number.
            return -1;
        }

        /// <summary>
        ///     Returns the ShellBoost code embedded in the ShellBoost error
        ///     message.
        /// </summary>
        /// <value>
        ///     The ShellBoost error code if the error message is in the correct
        ///     format, or -1 if the message is not in the ShellBoost error
        ///     message format.
        /// </value>
        public new int Code => GetCode(Message);
    }
}
