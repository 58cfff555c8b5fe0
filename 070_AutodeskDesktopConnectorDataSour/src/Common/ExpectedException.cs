using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>
    /// A failure a provider foresees and reports to the user; its source, code and analytics
    /// message reach the host as custom properties of the exception the API passes on.
    /// </summary>
    public class ExpectedException : Exception
    {
        public ExpectedException(string source, string errorCode, string message)
            : this(source, errorCode, message, null)
        {
        }

        public ExpectedException(string source, string errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorSource = source;
            ErrorCode = errorCode;
        }

        public string ErrorSource { get; }

        public string ErrorCode { get; }

        public string AnalyticsMessage { get; set; }

        public bool AllowAutoRetry { get; set; }

        public virtual IEnumerable<KeyValuePair<string, string>> GetCustomProperties()
        {
            yield return new KeyValuePair<string, string>("ExpectedException.Source", ErrorSource ?? string.Empty);
            yield return new KeyValuePair<string, string>("ExpectedException.Code", ErrorCode ?? string.Empty);
            yield return new KeyValuePair<string, string>("ExpectedException.AnalyticsMessage", AnalyticsMessage ?? string.Empty);
            yield return new KeyValuePair<string, string>("ExpectedException.AllowAutoRetry", AllowAutoRetry.ToString(CultureInfo.InvariantCulture));
        }
    }
}
