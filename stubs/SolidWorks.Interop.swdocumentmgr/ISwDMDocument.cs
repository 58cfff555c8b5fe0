// Stand-in for the document manager interop interface ISwDMDocument.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface ISwDMDocument : SwDMDocument
    {

    }
}
