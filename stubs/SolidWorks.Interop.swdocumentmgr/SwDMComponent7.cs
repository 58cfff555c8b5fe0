// Stand-in for the document manager interop interface SwDMComponent7.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMComponent7 : SwDMComponent
    {
        string Name2 { get; }
        bool IsVirtual { get; set; }
        int ExcludeFromBOM { get; }
        bool Replace(string fileName, string configurationName, bool reattachMates);
        ISwDMDocument GetDocument2(bool allowReadOnly, SwDMSearchOption pSrcOption, out SwDmDocumentOpenError result);
    }
}
