using System;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// The property parts of an Open XML package: core (docProps/core.xml), extended (docProps/app.xml)
    /// and custom (docProps/custom.xml).
    /// </summary>
    [Flags]
    internal enum OfficeOpenXmlPropertyType
    {
        None = 0,
        Core = 1,
        Extended = 2,
        Custom = 4,
        All = Core | Extended | Custom
    }
}
