/*
 * Bucket summary with its key, creation date as a long, and policy key.
 */
namespace Autodesk.Data.Model.Response
{
    public class ListBucketInfoResponse
    {
        public string bucketKey;
        public long createdDate;
        public string policyKey;
    }
}
