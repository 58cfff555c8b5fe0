// Stand-in for the document manager interop interface SwDMComponent.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMComponent
    {
        string Name { get; }
        string PathName { get; }
        string ConfigurationName { get; }
        bool IsSuppressed();
        SwDmDocumentType DocumentType { get; }
    }
}
