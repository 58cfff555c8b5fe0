/*
 * Has the same basic object fields as GetObjectInfoResponse but no block sizes or deltas, and adds
 * created, last-accessed and last-modified dates as longs.
 */
namespace Autodesk.Data.Model.Response
{
    public class ResetObjectExpirationResponse
    {
        public string bucketKey;
        public string objectId;
        public string objectKey;
        public string sha1;
        public long size;
        public string contentType;
        public string location;
        public long createdDate;
        public long lastAccessedDate;
        public long lastModifiedDate;
    }
}
