// Stand-in for the document manager interop interface ISwDMView.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface ISwDMView
    {
        string Name { get; }
        string ReferencedDocument { get; }
        string ReferencedConfiguration { get; }
    }
}
