using System;

namespace Autodesk.FileTransfer.Client
{
    /// <summary>
    /// Reads when a signed URL stops being valid from its query (CloudFront or signature v4 style).
    /// </summary>
    internal interface ISignedUrlExpiryCalculator
    {
        bool TryGetExpiryFromCloudFront(Uri signedUrl, out DateTimeOffset? expiry);

        bool TryGetExpiryFromSigV4(Uri signedUrl, out DateTimeOffset? expiry);
    }
}
