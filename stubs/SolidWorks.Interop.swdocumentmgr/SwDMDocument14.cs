// Stand-in for the document manager interop interface SwDMDocument14.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMDocument14 : ISwDMDocument
    {
        object GetAllExternalReferences4(SwDMSearchOption pSrcOption, out object brokenRefVar, out object isVirtual, out object timeStamp);
    }
}
