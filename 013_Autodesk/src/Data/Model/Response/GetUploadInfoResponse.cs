/*
 * Holds an array of start and end byte ranges.
 */
namespace Autodesk.Data.Model.Response
{
    public class GetUploadInfoResponse
    {
        public ByteRange[] ByteRanges;
    }
}
