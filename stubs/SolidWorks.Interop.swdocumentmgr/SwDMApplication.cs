// Stand-in for the document manager interop interface SwDMApplication.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMApplication
    {
        SwDMDocument GetDocument(string FullPathName, SwDmDocumentType docType, bool allowReadOnly, out SwDmDocumentOpenError result);
        SwDMSearchOption GetSearchOptionObject();
    }
}
