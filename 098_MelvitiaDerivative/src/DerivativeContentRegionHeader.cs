namespace Melvitia.Derivative
{
    using System;
    using System.Collections.Generic;
    using Melvitia.Derivative.Constants;

    /// <summary>
    /// Pure logic for mapping a derivative request's Properties bag into an optional
    /// HTTP region header value. Extracted from <see cref="DerivativeContentRegionHeaderHandler"/>
    /// so it can be tested without standing up the internal pipeline-context machinery.
    /// </summary>
    public static class DerivativeContentRegionHeader
    {
        /// <summary>
        /// Compared ordinally and case-sensitively against the pipeline request name, so a renamed
        /// request silently stops getting the header.
        /// </summary>
        public const string GetDerivativeContentRequestName = "GetDerivativeContent";

        /// <summary>
        /// Returns the region value to surface as the <c>region</c> HTTP header when
        /// the request targets <see cref="GetDerivativeContentRequestName"/> and the
        /// supplied properties bag contains a non-empty string under
        /// <see cref="DerivativeConstants.RegionParameterName"/>; otherwise returns
        /// <c>null</c> (no header to add).
        /// </summary>
        public static string? ResolveRegionHeader(string? requestName, IDictionary<string, object>? properties)
        {
            // Only content downloads get the header; every other request name yields null.
            if (!string.Equals(requestName, GetDerivativeContentRequestName, StringComparison.Ordinal))
            {
                return null;
            }

            // A non-string value or an empty string counts as absent, so whitespace passes through
            // untrimmed.
            if (properties != null && properties.TryGetValue(DerivativeConstants.RegionParameterName, out var regionObj)
                && regionObj is string regionStr && regionStr.Length > 0)
            {
                return regionStr;
            }

            return null;
        }
    }
}
