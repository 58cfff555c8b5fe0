/*
 * Array of ListBucketInfoResponse summaries together with a next string.
 */
namespace Autodesk.Data.Model.Response
{
    public class ListBucketsResponse
    {
        public ListBucketInfoResponse[] items;
        public string next;
    }
}
