/*
 * Wraps a drive error in the expected-exception base, passing a fixed source component name and
 * the enum code's text, and keeps the enum itself as StrongErrorCode. The public constructor marks
 * the exception do-not-retry.
 */
using System.Runtime.Serialization;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;

namespace Melvitia.Common.Utilities.Exceptions
{
    [System.Serializable]
    public class ExpectedDriveException : ExpectedException
    {
        private const string SourceComponent = "DesktopConnector.Drive";

        public ExpectedDriveException(DriveErrorCode errorCode, System.Exception innerException, string message, string? analyticsMessage = null)
            : base(message, innerException, SourceComponent, errorCode.ToString(), analyticsMessage)
        {
            StrongErrorCode = errorCode;
            Retry = RetryOption.DoNotRetry;
        }

        protected ExpectedDriveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // On deserialization the enum is rebuilt by parsing the base ErrorCode string, and any
            // unparseable value becomes Unknown.
            if (!System.Enum.TryParse<DriveErrorCode>(ErrorCode, out var parsed))
                parsed = DriveErrorCode.Unknown;

            StrongErrorCode = parsed;
        }

        public DriveErrorCode StrongErrorCode { get; }
    }
}
