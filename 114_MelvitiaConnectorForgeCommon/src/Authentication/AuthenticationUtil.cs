/*
 * Builds the WIP, A360 and derivative connections, each authenticated through the single sign-on
 * service. Each settings-based overload reads endpoint addresses from
 * WipProviderEndPointInfo.GetInstance(settings), converts settings.Environment to an integer and
 * forwards to the matching URI-based overload. The URI-based overloads wrap the sign-on service in
 * a new SsoAuthentication and build the connection while holding the shared _loginLock. As a
 * result, no two of these constructions run at the same time, whichever of the three kinds they
 * are. The WIP and A360 overloads return a newly constructed connection on every call.
 */
using System;
using System.Globalization;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Connections.A360;
using Melvitia.Connector.Forge.Common.Settings;
using Melvitia.Derivative;

namespace Melvitia.Connector.Forge.Common.Authentication
{
    public static class AuthenticationUtil
    {
        /// <summary>
        ///     Authentication is done in one place, hence locking it so one thread can set it up.
        /// </summary>
        private static readonly object _loginLock = new object();

        internal static IWipConnection GetExistingWipConnection(IServerSettings settings,
            ISingleSignOnService singleSignOnService,
            string requestIdPrefix)
        {
            var wipProviderInfo = WipProviderEndPointInfo.GetInstance(settings);
            // Converts Environment to the type named by its own type code, then to Int32. For an
            // enum with an Int32 underlying type and value 2, envType is 2. A value that cannot be
            // converted to Int32 throws before any connection is built.
            var envType = Convert.ToInt32(Convert.ChangeType(settings.Environment, settings.Environment.GetTypeCode(),
                CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            return GetExistingWipConnection(singleSignOnService, wipProviderInfo.WipUri, envType, requestIdPrefix);
        }

        internal static IWipConnection GetExistingWipConnection(ISingleSignOnService singleSignOnService, Uri wipUri,
            int envType, string requestIdPrefix)
        {
            // Shares one lock with the A360 and derivative overloads, so all three kinds of
            // construction are serialized against one another.
            lock (_loginLock)
            {
                return new WipConnection(new SsoAuthentication(singleSignOnService), wipUri, requestIdPrefix);
            }
        }

        internal static IA360Connection GetExistingA360Connection(IServerSettings settings,
            ISingleSignOnService singleSignOnService,
            string requestIdPrefix)
        {
            var wipProviderInfo = WipProviderEndPointInfo.GetInstance(settings);
            var envType = Convert.ToInt32(Convert.ChangeType(settings.Environment, settings.Environment.GetTypeCode(),
                CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // Differs from the WIP overload only in reading A360Uri instead of WipUri.
            return GetExistingA360Connection(singleSignOnService, wipProviderInfo.A360Uri, envType, requestIdPrefix);
        }

        internal static IA360Connection GetExistingA360Connection(ISingleSignOnService singleSignOnService,
            Uri a360Uri, int envType,
            string requestIdPrefix)
        {
            lock (_loginLock)
            {
                return new A360Connection(new SsoAuthentication(singleSignOnService), a360Uri, requestIdPrefix);
            }
        }

        internal static IDerivativeConnection GetExistingDerivativeConnection(IServerSettings settings,
            ISingleSignOnService singleSignOnService,
            string requestIdPrefix)
        {
            var wipProviderInfo = WipProviderEndPointInfo.GetInstance(settings);
            var envType = Convert.ToInt32(Convert.ChangeType(settings.Environment, settings.Environment.GetTypeCode(),
                CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // Reads DerivativeServiceUri. The receiving overload names that parameter wipUri, but
            // it carries the derivative address.
            return GetExistingDerivativeConnection(singleSignOnService, wipProviderInfo.DerivativeServiceUri, envType,
                requestIdPrefix);
        }

        internal static IDerivativeConnection GetExistingDerivativeConnection(ISingleSignOnService singleSignOnService,
            Uri wipUri, int envType,
            string requestIdPrefix)
        {
            lock (_loginLock)
            {
                // Builds the connection through DerivativeConnectionFactory rather than a
                // constructor, but still inside the lock.
                return DerivativeConnectionFactory.Create(new SsoAuthentication(singleSignOnService), wipUri,
                    requestIdPrefix);
            }
        }
    }
}
