// Stand-in for the document manager interop enum SwDmTableError.
namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmTableError
    {
        SwDmTableErrorNone,
        SwDmTableErrorFailed,
        SwDmTableErrorNotSupported
    }
}
