/*
 * Reuses every GetBucketInfoResponse field unchanged under a create-specific name.
 */
namespace Autodesk.Data.Model.Response
{
    public class CreateBucketResponse : GetBucketInfoResponse
    {
    }
}
