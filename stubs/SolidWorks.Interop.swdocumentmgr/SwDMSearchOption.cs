// Stand-in for the document manager interop interface SwDMSearchOption.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMSearchOption
    {
        int SearchFilters { get; set; }
        void ClearAllSearchPaths();
        bool AddSearchPath(string path);
    }
}
