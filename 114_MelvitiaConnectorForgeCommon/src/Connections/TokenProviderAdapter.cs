/*
 * Exposes an IAuthentication as the pipeline's ITokenProvider. GetToken asks for the bearer token
 * with false, and InvalidateToken calls RefreshOAuth2Token with true. Both are explicit
 * implementations, reachable only through the interface.
 */
using Autodesk.Extensions;
using Melvitia.Http;
using Autodesk.DM.Wip;

namespace Melvitia.Connector.Forge.Common.Connections
{
    internal sealed class TokenProviderAdapter : ITokenProvider
    {
        private readonly IAuthentication _authentication;

        public TokenProviderAdapter(IAuthentication authentication)
        {
            Check.IsNotNull(authentication, nameof(authentication));
            _authentication = authentication;
        }

        string ITokenProvider.GetToken()
        {
            return _authentication.GetBearerToken(false);
        }

        void ITokenProvider.InvalidateToken()
        {
            _authentication.RefreshOAuth2Token(true);
        }
    }
}
