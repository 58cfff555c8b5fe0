using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// One property of an Open XML part: its property set and id, the vt type it is stored with, the
    /// part it lives in (empty for custom properties) and its data type; Value holds what was read.
    /// </summary>
    internal sealed class PropertyDefinition
    {
        public PropertyDefinition(string propertySetId, string propertyId, string nativeDbType, string sectionName, DataTypeEnum dataType)
        {
            PropertySetId = propertySetId;
            PropertyId = propertyId;
            NativeDbType = nativeDbType;
            SectionName = sectionName;
            DataType = dataType;
        }

        public string PropertySetId { get; }

        public string PropertyId { get; }

        public string NativeDbType { get; }

        public string SectionName { get; }

        public DataTypeEnum DataType { get; set; }

        public object Value { get; set; }
    }
}
