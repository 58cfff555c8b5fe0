// Stand-in for the document manager interop interface ISwDMConfiguration.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface ISwDMConfiguration
    {

    }
}
