// Stand-in for the document manager interop interface ISwDMSheet2.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface ISwDMSheet2
    {
        string Name { get; }
        object GetPreviewPNGBitmapBytes(out SwDmPreviewError error);
    }
}
