/*
 * Builds one underscore-separated request identifier string from an execution context plus
 * optional connector and service names. A constructor captures the context and optionally the
 * connector name, and the setters may then fill in or overwrite either name. Build reads the
 * product version, host bitness, OS version and external application details, appends a fresh GUID
 * and returns the result. Names that were never set are written as "UNK".
 */
using System;
using System.Text.RegularExpressions;

using Melvitia.Common.Contracts.FileSystem.Common;
using Autodesk.Extensions;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.RemoteFileSystem.L2FS
{
    internal sealed class RequestIdBuilder : IRequestIdBuilder
    {
        /// <summary>
        /// Fixed tokens placed into the identifier; the two unknown values are used when a name was
        /// never set.
        /// </summary>
        private const string RootRequestIdIdentity = "CDX";
        private const string HostAppPlusOsShortname = "DCW";
        private const string UnknownConnectorName = "UNK";
        private const string UnknownServiceName = "UNK";

        private readonly ExecutionContext _executionContext;
        /// <summary>
        /// Null until a setter or the two-argument constructor assigns it; Build replaces null with
        /// the unknown value.
        /// </summary>
        private string _connectorName;
        private string _serviceName;

        public RequestIdBuilder(ExecutionContext executionContext)
        {
            this._executionContext = executionContext ?? throw new ArgumentNullException(nameof(executionContext));
        }

        public void SetConnectorName(string value)
        {
            Check.IsNotNullOrWhitespace(value, nameof(value));

            this._connectorName = value;
        }

        public void SetServiceName(string value)
        {
            Check.IsNotNullOrWhitespace(value, nameof(value));

            this._serviceName = value;
        }

        /// <summary>
        /// Chains to the single-argument constructor, so a null context is rejected before the
        /// connector name is checked.
        /// </summary>
        public RequestIdBuilder(ExecutionContext executionContext, string connectorName)
            : this(executionContext)
        {
            Check.IsNotNullOrWhitespace(connectorName, nameof(connectorName));

            this._connectorName = connectorName;
        }

        public string Build()
        {
            var productVersion = this._executionContext.VersionInfo.ProductVersion;

            var getReleaseRootIdentity = "O";
            if (productVersion.Equals("0.0.0.1", StringComparison.OrdinalIgnoreCase))
            {
                getReleaseRootIdentity = "D";
            }
            else if (productVersion.StartsWith("0.0.0.", StringComparison.OrdinalIgnoreCase))
            {
                getReleaseRootIdentity = "C";
            }

            // Every character outside letters, digits and underscore becomes a dot, so "2.1-rc 3"
            // becomes "2.1.rc.3"; this value fills both the V- and DV- sections.
            var getSanitizedProductVersionIdentity = Regex.Replace(productVersion, "[^a-zA-Z0-9_]", ".");

            var releaseVersionSection = $"H-{HostAppPlusOsShortname}_R-{getReleaseRootIdentity}_V-{getSanitizedProductVersionIdentity}_B-{this._executionContext.HostBitness}_O-{Environment.OSVersion.Version}";

            var connectorName = this._connectorName ?? UnknownConnectorName;
            var serviceName = this._serviceName ?? UnknownServiceName;

            var dataConnectorAndService = $"{connectorName}.{serviceName}";

            var dataConnectorNameAndSource = "DT-C_DN-" + dataConnectorAndService + "_DV-" + getSanitizedProductVersionIdentity + "_DA-";

            var externalApp = this._executionContext.ExternalApplication;
            var externalAppNameAndVersion = $"EN-{externalApp.ApplicationName}_EV-{externalApp.ApplicationVersion}_EB-{externalApp.Bitness}";

            // A new GUID on each call, so repeated Build calls on the same builder return
            // different identifiers.
            var uniqueIdentifier = Guid.NewGuid();

            // The root token comes first, then each section separated by underscores, ending with
            // the ID- section.
            var value = $"{RootRequestIdIdentity}_{releaseVersionSection}_{dataConnectorNameAndSource}_{externalAppNameAndVersion}_ID-{uniqueIdentifier}";

            return value;
        }
    }
}
