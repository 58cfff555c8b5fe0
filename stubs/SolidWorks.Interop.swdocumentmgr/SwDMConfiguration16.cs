// Stand-in for the document manager interop interface SwDMConfiguration16.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMConfiguration16 : SwDMConfiguration12
    {
        object GetCutListItems();
    }
}
