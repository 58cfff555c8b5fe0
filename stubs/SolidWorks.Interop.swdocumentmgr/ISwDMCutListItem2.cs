// Stand-in for the document manager interop interface ISwDMCutListItem2.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface ISwDMCutListItem2
    {
        string Name { get; }
        string ChildFolderName { get; }
        int Quantity { get; }
        bool IsSubFolder { get; }
        object GetCustomPropertyNames();
        string GetCustomPropertyValue2(string FieldName, out SwDmCustomInfoType FieldType, out string LinkedTo);
    }
}
