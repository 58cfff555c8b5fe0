/*
 * Cache for a single JWT token string, which can be read, added or replaced, or cleared.
 */
namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal interface ITokenCacheProvider
    {
        string GetTokenFromCache();
        void AddOrUpdateTokenToCache(string jwtToken);
        void ClearTokenFromCache();
    }
}
