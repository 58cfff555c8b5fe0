using Autodesk.Extensions;

namespace Autodesk.Derivatives.Client.Logging
{
    /// <summary>
    /// Names the log entry of a <see cref="LogId"/> member; all of them share the derivatives client's base event id.
    /// </summary>
    public sealed class LoggingIdAttribute : EventIdAttribute
    {
        /// <summary>
        /// Base event id of the derivatives client's log entries.
        /// </summary>
        public static readonly int DerivativesClientId = 675187520;

        public LoggingIdAttribute(string value)
            : base(DerivativesClientId, value)
        {
        }
    }
}
