/*
 * Builds underscore-separated analytics request IDs from an execution context. The main overload
 * chains a fixed root identity, a host section, a data-source section from
 * AnalyticsDataSourceInfo, the external application's own ID and a fresh GUID. The host section
 * holds the release type, the cleaned product version, the host bitness and the OS version.
 * Because of the GUID, the same context gives a different string on each call.
 */
using System.Text;
using static Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.RemoteFileSystem.AccDocs
{
    /// <summary>
    /// The Request ID is used to identity the request that did come from our system for analytics purposes.
    /// </summary>
    public static class RequestIdFormatter
    {
        private static readonly string RootRequestIdIdentity = "CDX";
        private static readonly string HOST_APP_PLUS_OS_SHORTNAME = "DCW";

        /// <summary>
        /// Application name, version and bitness go in unchanged, without CleanString, so any
        /// underscores in them land in the ID as they are.
        /// </summary>
        public static string GetRequestId(this ExternalApplicationInfo ec)
        {
            return $"EN-{ec.ApplicationName}_EV-{ec.ApplicationVersion}_EB-{ec.Bitness}";
        }

        public static string GetRequestId(this ExecutionContext ec)
        {
            string releaseType;
            if (ec.VersionInfo.ProductVersion.Equals("0.0.0.1", StringComparison.OrdinalIgnoreCase))
            {
                releaseType = "D";
            }
            else if (ec.VersionInfo.ProductVersion.StartsWith("0.0.0.", StringComparison.OrdinalIgnoreCase))
            {
                releaseType = "C";
            }
            else
            {
                releaseType = "O";
            }
            // The cleaned version is reused in both the host section and the data-source section.
            string sVersion = CleanString(ec.VersionInfo.ProductVersion);
            string sOsVersion = Environment.OSVersion.Version.ToString();

            string rootRequestIdHostInfo = $"H-{HOST_APP_PLUS_OS_SHORTNAME}_R-{releaseType}_V-{sVersion}_B-{ec.HostBitness}_O-{sOsVersion}";
            string rootRequestIdDataSourceInfo = new AnalyticsDataSourceInfo("C", "ADOCSCFAPI", sVersion).ToString();
            string rootRequestIdExternalAppInfo = ec.ExternalApplication.GetRequestId();
            var guidValue = Guid.NewGuid();

            return $"{RootRequestIdIdentity}_{rootRequestIdHostInfo}_{rootRequestIdDataSourceInfo}_{rootRequestIdExternalAppInfo}_ID-{guidValue.ToString()}";
        }

        /// <summary>
        /// Keeps letters, digits, dots and underscores, replaces every other character with a dot
        /// and so preserves length; for example, 1.2.3-beta+4 becomes 1.2.3.beta.4.
        /// </summary>
        private static string CleanString(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (!char.IsLetterOrDigit(s[i]) && s[i] != '.' && s[i] != '_')
                {
                    sb.Append(".");
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        private sealed class AnalyticsDataSourceInfo
        {
            public string Type { get; }
            public string Name { get; }
            public string Version { get; }

            public AnalyticsDataSourceInfo(string type, string name, string version)
            {
                Type = type;
                Name = name;
                Version = version;
            }

            public override string ToString()
            {
                // The DA- segment carries no value, so the data-source section ends with an empty
                // field before the next underscore.
                return $"DT-{Type}_DN-{Name}_DV-{Version}_DA-";
            }
        }
    }

}
