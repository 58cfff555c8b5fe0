/*
 * Extends Result with two public long fields, HeaderFileSize and DataFileSize, which callers set.
 */
namespace Autodesk.Model.Results
{
    public class GetDeconstructedFileSizeResult : Result
    {
        public long HeaderFileSize;
        public long DataFileSize;
    }
}
