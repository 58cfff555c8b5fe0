// Stand-in for the document manager interop enum SwDmTableType.
namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmTableType
    {
        swDmTableTypeUnsupported,
        swDmTableTypeBOM,
        swDmTableTypeBOMHidden,
        swDmTableTypeRevision
    }
}
