/*
 * Exposes the authentication-failure error text from the project's resources, read again on every
 * access.
 */
namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public static class MessageStrings
    {
        public static string AuthenticationFailedErrorMessage => Core.Properties.Resources.AuthenticationFailedErrorMessage;
    }
}
