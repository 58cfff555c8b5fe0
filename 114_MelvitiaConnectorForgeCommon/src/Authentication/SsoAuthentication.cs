/*
 * Adapts the single sign-on service to IAuthentication by forwarding token fetches and refreshes
 * to it.
 */
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DM.Wip;

namespace Melvitia.Connector.Forge.Common.Authentication
{
    public class SsoAuthentication : IAuthentication
    {
        private readonly ISingleSignOnService _singleSignOnService;

        public SsoAuthentication(ISingleSignOnService singleSignOnService)
        {
            _singleSignOnService = singleSignOnService;
        }

        /// <summary>
        /// With refresh set to true, a null, empty or whitespace token raises
        /// AuthenticationFailedException. With refresh set to false, the service's result is
        /// returned unchecked, so those callers must handle an empty or null token themselves.
        /// </summary>
        public string GetBearerToken(bool refresh)
        {
            string result = _singleSignOnService.GetOAuth2Token(refresh);

            if (refresh)
            {
                if (string.IsNullOrWhiteSpace(result))
                {
                    throw new AuthenticationFailedException("GetOAuth2Token returned an empty token unexpectedly");
                }
            }

            return result;
        }

        /// <summary>
        /// Passes the synchronous flag straight through; this method adds no checks of its own.
        /// </summary>
        public void RefreshOAuth2Token(bool synchronous)
        {
            _singleSignOnService.RefreshOAuth2Token(synchronous);
        }
    }
}
