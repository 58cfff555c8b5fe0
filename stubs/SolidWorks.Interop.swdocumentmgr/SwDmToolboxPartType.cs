// Stand-in for the document manager interop enum SwDmToolboxPartType.
namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmToolboxPartType
    {
        swDmNotAToolboxPart = 0,
        swDmToolboxStandardPart = 1,
        swDmToolboxCopiedPart = 2
    }
}
