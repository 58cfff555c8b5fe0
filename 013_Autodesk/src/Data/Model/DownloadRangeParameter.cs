/*
 * Extends the download parameters with a cancellation token, a failure counter and a result slot
 * for one byte range, and picks the URL for that range.
 */
using System.Threading;
using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
    public class DownloadRangeParameter : DownloadParameter
    {
        public CancellationToken CancellationToken;
        public int FailCount;
        public Result Result;

        public DownloadRangeParameter()
            : base()
        {
        }

        public override string EndpointAddress
        {
            get
            {
                // The URL is chosen in order: signed URL, then CDN, then download endpoint, each
                // indexed by ByteRange.FileIndex, so ByteRange must be set; the CDN path needs
                // CDNEndpoint assigned, since OSSEndpointInfo's constructor never sets it.
                if(this.DownloadUsingSignedURL)
                {
                    return this.SignedURL[ByteRange.FileIndex];
                }
                else
                {
                    if (this.UseCDN)
                        return OSSEndpointInfo.CDNEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey[ByteRange.FileIndex] + "/SetCookie";
                    else
                        return OSSEndpointInfo.DownloadEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey[ByteRange.FileIndex];
                }
            }
        }
    }

}
