using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// The vt element a value of each data type is written with when a property is created.
    /// </summary>
    internal sealed class PropertyDataTypeDictionary : Dictionary<DataTypeEnum, string>
    {
        public PropertyDataTypeDictionary()
        {
            Add(DataTypeEnum.String, "vt:lpwstr");
            Add(DataTypeEnum.Numeric, "vt:r8");
            Add(DataTypeEnum.DateTime, "vt:filetime");
            Add(DataTypeEnum.Bool, "vt:bool");
        }
    }
}
