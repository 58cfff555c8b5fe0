// Stand-in for the document manager interop enum SwDmColumnType.
namespace SolidWorks.Interop.swdocumentmgr
{
    public enum SwDmColumnType
    {
        swDmColumnTypeNotFound,
        swDmColumnTypeUser,
        swDmColumnTypeItemNumber,
        swDmColumnTypePartNumber,
        swDmColumnTypeDescription,
        swDmColumnTypeConfigQty,
        swDmColumnTypeRevision,
        swDmColumnTypeDate,
        swDmColumnTypeZone,
        swDmColumnTypeApproved
    }
}
