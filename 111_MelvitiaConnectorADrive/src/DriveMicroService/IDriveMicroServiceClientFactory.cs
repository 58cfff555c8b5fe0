using Autodesk.Http.DevPortal;

namespace Melvitia.Connector.ADrive.DriveMicroService
{
    /// <summary>
    /// Makes drive-service clients from the client defaults.
    /// </summary>
    internal interface IDriveMicroServiceClientFactory : IOAuth2ClientFactory<IDriveMicroService>
    {
    }
}
