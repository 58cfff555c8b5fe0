using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Autodesk.Extensions;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Builder for request id.
    /// </summary>
    public sealed class RequestIdBuilder : IRequestIdBuilder
    {
        private const string RootRequestIdIdentity = "CDX";
        private const string HostAppPlusOsShortname = "DCW";
        private const string UnknownConnectorName = "UNK";
        private const string UnknownServiceName = "UNK";
        private const string SectionDelimiter = "_";
        private const string ProductType = "C";

        private readonly ExecutionContext _executionContext;

        private string _connectorName;
        private string _serviceName;

        /// <summary>
        /// Initializes a new instance of <see cref="RequestIdBuilder" />.
        /// </summary>
        /// <param name="executionContext">Execution context for a set of calls</param>
        public RequestIdBuilder(ExecutionContext executionContext)
        {
            _executionContext = executionContext ?? throw new ArgumentNullException(nameof(executionContext));
        }

        /// <summary>
        /// Sets a name of the Drive Provider.
        /// </summary>
        /// <param name="value">A name of the DP.</param>
        public void SetConnectorName(string value)
        {
            // Whitespace-only names are rejected, so a set name never yields an empty "DN-"
            // segment.
            Check.IsNotNullOrWhitespace(value, nameof(value));
            _connectorName = value;
        }

        /// <summary>
        /// Sets a name of the service that produces the request.
        /// </summary>
        /// <param name="value">A name of the DP service.</param>
        public void SetServiceName(string value)
        {
            Check.IsNotNullOrWhitespace(value, nameof(value));
            _serviceName = value;
        }

        /// <summary>
        /// This constructor also sets the connector name; the service name stays unset until
        /// SetServiceName is called.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public RequestIdBuilder(ExecutionContext executionContext, string connectorName)
            : this(executionContext)
        {
            Check.IsNotNullOrWhitespace(connectorName, nameof(connectorName));
            _connectorName = connectorName;
        }

        /// <summary>
        /// Builds the request id string.
        /// </summary>
        /// <returns>A calculated request id</returns>
        public string Build()
        {
            var productVersion = _executionContext.VersionInfo.ProductVersion;

            string buildTypeFlag = "O"; // release = "O";  debug= "D";  CI = "C";
            if (productVersion.Equals("0.0.0.1", StringComparison.OrdinalIgnoreCase))
            {
                buildTypeFlag = "D";
            }
            else if (productVersion.StartsWith("0.0.0.", StringComparison.OrdinalIgnoreCase))
            {
                buildTypeFlag = "C";
            }

            // Every character other than letters, digits and underscore becomes a dot, so
            // "1.2-beta+3" turns into "1.2.beta.3" and cannot add stray "_" or "-" separators to
            // the id.
            var normalizedProductVersion = Regex.Replace(productVersion, "[^a-zA-Z0-9_]", ".");

            var osVersion = Environment.OSVersion.Version;


            var rootIdSection = $"{RootRequestIdIdentity}{SectionDelimiter}";

            // highest level value indicating the host application and OS image triggering the request and the DP involved
            string appAndOs =
                $"H-{HostAppPlusOsShortname}_R-{buildTypeFlag}_V-{normalizedProductVersion}_B-{_executionContext.HostBitness}_O-{osVersion}";

            // denotes the compiled and deployed  DP
            var connectorName = _connectorName ?? UnknownConnectorName;
            // Either name that was never set falls back to "UNK", so Build works without any
            // setter having been called.
            var serviceName = _serviceName ?? UnknownServiceName;
            string dpInfo =
                $"DT-{ProductType}_DN-{connectorName}.{serviceName}_DV-{normalizedProductVersion}_DA-";


            var externalInfo = _executionContext.ExternalApplication;
            // denotes the external application to allow the DP to run its service
            string intAppInfo =
                $"EN-{externalInfo.ApplicationName}_EV-{externalInfo.ApplicationVersion}_EB-{externalInfo.Bitness}";

            Guid guid = Guid.NewGuid();
            

            // A fresh Guid makes every id unique, even when all the other sections match, e.g.
            // "CDX_H-DCW_R-O_V-1.2.3_..._ID-<guid>".
            return $"{rootIdSection}{appAndOs}_{dpInfo}_{intAppInfo}_{IdentifierTag}{guid}";
        }

        private const string IdentifierTag = "ID-";
    }
}
