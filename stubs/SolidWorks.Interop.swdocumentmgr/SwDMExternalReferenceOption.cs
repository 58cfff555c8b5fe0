// Stand-in for the document manager interop interface SwDMExternalReferenceOption.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMExternalReferenceOption
    {

    }
}
