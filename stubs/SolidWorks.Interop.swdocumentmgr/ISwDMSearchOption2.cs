// Stand-in for the document manager interop interface ISwDMSearchOption2.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface ISwDMSearchOption2 : SwDMSearchOption
    {

    }
}
