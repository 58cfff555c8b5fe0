using Autodesk.Http.DevPortal;

namespace Autodesk.FileTransfer.Client.OssService
{
    internal interface IOssSerivceApiClientFactory : IOAuth2ClientFactory<IOssServiceApi>
    {
    }
}
