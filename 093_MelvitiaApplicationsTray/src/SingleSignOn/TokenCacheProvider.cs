/*
 * Keeps one JWT in memory, together with its expiry time, so callers can reuse it until shortly
 * before it expires. AddOrUpdateTokenToCache parses the token to read its expiry.
 * GetTokenFromCache hands the token back only while it is still fresh, and ClearTokenFromCache
 * resets both fields.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities;
using System;
using System.IdentityModel.Tokens.Jwt;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal sealed class TokenCacheProvider : ITokenCacheProvider
    {
        private string _cachedToken = string.Empty;
        private DateTime _tokenExpiry;

        private readonly ILogger _logger;

        /// <summary>
        /// The negative value moves the expiry earlier. A token valid to 12:00 UTC counts as
        /// expired from 11:55 UTC.
        /// </summary>
        private const double _timeToRefreshTokenBeforeExpiry = -5;

        public TokenCacheProvider(ILogger logger)
        {
            Check.IsNotNull(logger, nameof(logger));

            _logger = logger.CreateContextLogger("TokenCacheProvider");
        }

        public string GetTokenFromCache()
        {
            // An empty cache and a stale token both return string.Empty, never null.
            if (!string.IsNullOrEmpty(_cachedToken) && !IsTokenExpired())
            {
                return _cachedToken;
            }

            return string.Empty;
        }

        private bool IsTokenExpired()
        {
            // ValidTo from the JWT handler is in UTC, so it is compared with UtcNow and not with
            // local time.
            return _tokenExpiry.AddMinutes(_timeToRefreshTokenBeforeExpiry) < DateTime.UtcNow;
        }

        public void AddOrUpdateTokenToCache(string jwtToken)
        {
            try
            {
                // An empty string, or a token that does not read as a JwtSecurityToken, leaves the
                // cached token and expiry unchanged. Parse exceptions are only logged, so callers
                // never see them.
                if (!string.IsNullOrEmpty(jwtToken)
                    && new JwtSecurityTokenHandler().ReadToken(jwtToken) is JwtSecurityToken token)
                {
                    _tokenExpiry = token.ValidTo;
                    _cachedToken = jwtToken;
                    _logger.Log(LogType.Info, Tags.Sso, "Token is added to cache successfully.");
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogType.Error, Tags.Sso, "Failed to add token to cache. Exception is {exceptionMessage}", ex.Message);
            }
        }

        public void ClearTokenFromCache()
        {
            _cachedToken = string.Empty;
            _tokenExpiry = DateTime.MinValue.ToUniversalTime();

            _logger.Log(LogType.Info, Tags.Sso, "Token is cleared from cache successfully.");
        }
    }
}
