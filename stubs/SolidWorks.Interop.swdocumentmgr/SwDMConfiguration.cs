// Stand-in for the document manager interop interface SwDMConfiguration.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMConfiguration : ISwDMConfiguration
    {
        string Name { get; }
        int GetCustomPropertyCount();
        object GetCustomPropertyNames();
        string GetCustomPropertyValues(string FieldName, out SwDmCustomInfoType FieldType, out string LinkedTo);
    }
}
