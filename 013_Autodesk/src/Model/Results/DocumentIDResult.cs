/*
 * A Result with one extra public field that holds a document ID.
 */
using OSS_SDK;

namespace Autodesk.Model.Results
{
    public class DocumentIDResult : Result
    {
        public string DocumentID;
        public DocumentIDResult() { }
    }
}
