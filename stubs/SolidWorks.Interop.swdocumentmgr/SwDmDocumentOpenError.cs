// Stand-in for the document manager interop enum SwDmDocumentOpenError.
namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmDocumentOpenError
    {
        swDmDocumentOpenErrorNone,
        swDmDocumentOpenErrorFail
    }
}
