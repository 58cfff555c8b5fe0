// Stand-in for the document manager interop interface ISwDMTable.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface ISwDMTable
    {
        int GetRowCount();
        SwDmTableError GetComponentRep(int rowIndex, out string componentRep);
        SwDmColumnType GetColumnType(int columnIndex);
        int GetColumnCount();
        SwDmTableError GetCellText(int rowIndex, int columnIndex, out string cellText);
    }
}
