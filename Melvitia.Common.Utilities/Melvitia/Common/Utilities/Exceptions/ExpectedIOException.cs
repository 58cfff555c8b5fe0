using System.Runtime.Serialization;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Exceptions
{
    /// <summary>A file system failure the program foresees, with its typed code.</summary>
    [System.Serializable]
    public class ExpectedIOException : ExpectedException
    {
        private const string SourceComponent = "DesktopConnector.IO";

        public ExpectedIOException(IOErrorCode errorCode, System.Exception? innerException, string message, string? analyticsMessage = null)
            : base(message, innerException, SourceComponent, errorCode.ToString(), analyticsMessage)
        {
            StrongErrorCode = errorCode;
        }

        public ExpectedIOException(IOErrorCode errorCode, RetryOption retry, System.Exception? innerException, string message, string? analyticsMessage = null)
            : this(errorCode, innerException, message, analyticsMessage)
        {
            Retry = retry;
        }

        /// <summary>Rebuilds the typed code from the serialized string code; an unknown name gives Unknown.</summary>
        protected ExpectedIOException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (!System.Enum.TryParse<IOErrorCode>(ErrorCode, out var parsed))
                parsed = IOErrorCode.Unknown;

            StrongErrorCode = parsed;
        }

        public IOErrorCode StrongErrorCode { get; }
    }
}
