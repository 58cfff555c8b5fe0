/*
 * Bucket key, owner, creation date as a long, permissions and policy key.
 */
namespace Autodesk.Data.Model.Response
{
    public class GetBucketInfoResponse
    {
        public string bucketKey;
        public string bucketOwner;
        public long createdDate;
        public ServiceAccessObject[] permissions;
        public string policyKey;
    }
}
