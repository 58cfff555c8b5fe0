using Autodesk.Http.DevPortal;

namespace Autodesk.FileTransfer.Client.S3Service
{
    internal interface IS3SerivceApiClientFactory : IOAuth2ClientFactory<IS3ServiceApi>
    {
    }
}
