/*
 * GetBucketInfoResponse fields plus an integer state field.
 */
namespace Autodesk.Data.Model.Response
{
    public class DeleteBucketResponse : GetBucketInfoResponse
    {
        public int state;
    }
}
