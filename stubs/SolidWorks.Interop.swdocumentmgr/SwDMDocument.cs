// Stand-in for the document manager interop interface SwDMDocument.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMDocument
    {
        string FullName { get; }
        void CloseDoc();
    }
}
