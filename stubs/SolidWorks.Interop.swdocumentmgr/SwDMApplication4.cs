// Stand-in for the document manager interop interface SwDMApplication4.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMApplication4 : SwDMApplication
    {
        int GetLatestSupportedFileVersion();
        SwDMExternalReferenceOption2 GetExternalReferenceOptionObject2();
    }
}
