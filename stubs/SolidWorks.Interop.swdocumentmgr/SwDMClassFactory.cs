// Stand-in for the document manager interop interface SwDMClassFactory.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMClassFactory
    {
        SwDMApplication GetApplication(string LicenseKey);
    }
}
