// Stand-in for the document manager interop interface SwDMTable.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMTable : ISwDMTable
    {

    }
}
