/*
 * One position and SHA1 entry in GetObjectInfoResponse's deltas array.
 */
namespace Autodesk.Data.Model.Response
{
    public class Delta
    {
        public int position;
        public string sha1;
    }
}
