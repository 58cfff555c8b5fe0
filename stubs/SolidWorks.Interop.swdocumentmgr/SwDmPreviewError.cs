// Stand-in for the document manager interop enum SwDmPreviewError.
namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmPreviewError
    {
        swDmPreviewErrorNone,
        swDmPreviewErrorNoPreview
    }
}
