// Stand-in for the document manager interop enum SwDmDocumentSaveError.
namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmDocumentSaveError
    {
        swDmDocumentSaveErrorNone,
        swDmDocumentSaveErrorFail
    }
}
