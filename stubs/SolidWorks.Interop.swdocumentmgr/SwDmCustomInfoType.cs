// Stand-in for the document manager interop enum SwDmCustomInfoType.
namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmCustomInfoType
    {
        swDmCustomInfoUnknown,
        swDmCustomInfoNumber,
        swDmCustomInfoDate,
        swDmCustomInfoText,
        swDmCustomInfoYesOrNo
    }
}
