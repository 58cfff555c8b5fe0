/*
 * Builds one underscore-separated request ID string from an execution context. It joins a fixed
 * root tag, a host block, a data-source block, the external application's name, version and
 * bitness, and a fresh GUID. The host block holds a release letter, the cleaned product version,
 * host bitness and OS version. The context overload calls the external-application overload for
 * its middle segment, and uses CleanString and the nested data-source class for their parts.
 */
using System;
using System.Text;

namespace Melvitia.RemoteFileSystem.Forma
{
    public static class RequestIdFormatter
    {
        public static string GetRequestId(this Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.ExternalApplicationInfo ec)
        {
            // The EN, EV and EB values are inserted as they are, with no cleaning, so any
            // underscores in them pass into the final ID.
            return $"EN-{ec.ApplicationName}_EV-{ec.ApplicationVersion}_EB-{ec.Bitness}";
        }

        private static readonly string RootRequestIdIdentity = "CDX";

        // The host app plus OS block used near the start of the request ID.
        private static readonly string HOST_APP_PLUS_OS_SHORTNAME = "DCW";

        public static string GetRequestId(this Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext ec)
        {
            string releaseType;
            if (ec.VersionInfo.ProductVersion.Equals("0.0.0.1", StringComparison.OrdinalIgnoreCase))
                releaseType = "D";
            else if (ec.VersionInfo.ProductVersion.StartsWith("0.0.0.", StringComparison.OrdinalIgnoreCase))
                releaseType = "C";
            else
                releaseType = "O";

            var duhVersion = CleanString(ec.VersionInfo.ProductVersion);
            var osVersion = Environment.OSVersion.Version.ToString();
            var hostPlusOsShortname = $"H-{HOST_APP_PLUS_OS_SHORTNAME}_R-{releaseType}_V-{duhVersion}_B-{ec.HostBitness}_O-{osVersion}";

            var analyticsDataSource = new AnalyticsDataSourceInfo("C", "ADOCSCFAPI", duhVersion);
            var dataSource = analyticsDataSource;

            string requestId = ec.ExternalApplication.GetRequestId();

            // A new GUID is made on each call, so two calls with the same context never return the
            // same ID.
            var activityId = Guid.NewGuid();

            return $"{RootRequestIdIdentity}_{hostPlusOsShortname}_{dataSource}_{requestId}_ID-{activityId.ToString()}";
        }
        private static string CleanString(string s)
        {
            // Each character other than a letter, digit, '.' or '_' becomes '.', so the length is
            // kept; "1.2.3-beta+5" becomes "1.2.3.beta.5".
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (!char.IsLetterOrDigit(s[i]) && s[i] != '.' && s[i] != '_')
                {
                    sb.Append('.');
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
            /// <summary>
            /// Data source type
            /// </summary>
            public string Type { get; }

            /// <summary>
            /// Data source name
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Data source version
            /// </summary>
            public string Version { get; }

            public AnalyticsDataSourceInfo(string type, string name, string version)
            {
                Type = type;
                Name = name;
                Version = version;
            }
            public override string ToString()
            {
                return $"DT-{Type}_DN-{Name}_DV-{Version}_DA-";
            }
        }
    }
}
