/*
 * Builds one shared endpoint description from server settings, replacing the base class's WIP,
 * Apigee, Oxygen and derivative URIs with configured ones and adding an A360 URI. The first
 * GetInstance call fixes the instance, and later calls return it unchanged whatever settings they
 * pass. The Override methods let callers swap individual URIs afterwards.
 */
using System;
using Melvitia.Connector.Forge.Common.Settings;
using Autodesk.Common;

using Autodesk.Common.Exceptions;
using Autodesk.Common.Extensions;
using Autodesk.DM.Wip;
using Autodesk.Extensions;

namespace Melvitia.Connector.Forge.Common
{
    internal class WipProviderEndPointInfo : EndpointInfo
    {
        /// <summary>
        /// Set once by Init and never reset.
        /// </summary>
        private static WipProviderEndPointInfo _instance;

        public System.Uri A360Uri { get; }

        public static WipProviderEndPointInfo GetInstance(IServerSettings settings)
        {
            var serverEnvironment = settings.Environment;
            // Derives the endpoint type from the settings' Environment; when an instance is
            // already cached the value is computed but not used.
            var wipEnvironment = (EndpointInfo.EndpointType) Enum.Parse(serverEnvironment.GetType(), serverEnvironment.ToString(), true);
            return Init(settings, wipEnvironment);
        }

        private static WipProviderEndPointInfo Init(IServerSettings settings, EndpointInfo.EndpointType envType = EndpointInfo.EndpointType.Staging)
        {
            // ??= creates an instance only when none exists, so the envType and settings of later
            // calls are ignored.
            _instance ??= new WipProviderEndPointInfo(envType, settings);
            return _instance;
        }

        public void OverrideWipUri(string newUri)
        {
            // new Uri throws UriFormatException for a string that is not a valid absolute URI, and
            // the old value stays in place.
            WipUri = new System.Uri(newUri);
        }

        public void OverrideApigeeUri(string newUri)
        {
            ApigeeUri = new System.Uri(newUri);
        }

        public void OverrideOxygenUri(string newUri)
        {
            OxygenUri = new System.Uri(newUri);
        }

        public void OverrideDerivativeServiceUri(string newUri)
        {
            DerivativeServiceUri = new System.Uri(newUri); 
        }

        private WipProviderEndPointInfo(EndpointType envType, IServerSettings serverSettings) : base(envType)
        {
            // With ServerSettings, WipUri, A360Uri and DerivativeUri come from concatenation and
            // throw while being built if the result is not a valid URI, before the checks below
            // run.
            var wipUri = serverSettings.WipUri.ToString();
            var apigeeUri = serverSettings.ApigeeUri.GetNonNullOrThrow(nameof(serverSettings.ApigeeUri));
            var oxygenUri = serverSettings.OxygenUri.GetNonNullOrThrow(nameof(serverSettings.OxygenUri));
            var a360Uri = serverSettings.A360Uri.ToString();
            var derivativeUri = serverSettings.DerivativeUri.ToString();

            Check.IsNotNullOrWhitespace(wipUri, nameof(wipUri));
            Check.IsNotNullOrWhitespace(apigeeUri, nameof(apigeeUri));
            Check.IsNotNullOrWhitespace(oxygenUri, nameof(oxygenUri));
            Check.IsNotNullOrWhitespace(a360Uri, nameof(a360Uri));
            Check.IsNotNullOrWhitespace(derivativeUri, nameof(derivativeUri));

            // Applied after base(envType) has run, so the configured URIs take precedence over
            // anything the base constructor assigned.
            this.OverrideWipUri(wipUri);
            this.OverrideApigeeUri(apigeeUri);
            this.OverrideOxygenUri(oxygenUri);

            A360Uri = new System.Uri(a360Uri);

            OverrideDerivativeServiceUri(derivativeUri);
        }
    }
}
