using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// The known core and extended properties, keyed by their element name in the part, mapped to the
    /// summary (SummaryInformation) and document summary (DocumentSummaryInformation) property sets.
    /// </summary>
    internal sealed class PropertyDefDictionary : Dictionary<string, PropertyDefinition>
    {
        internal const string SummaryInformation = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";
        internal const string DocumentSummaryInformation = "{D5CDD502-2E9C-101B-9397-08002B2CF9AE}";

        private const string Core = "/docProps/core.xml";
        private const string App = "/docProps/app.xml";

        public PropertyDefDictionary()
        {
            Define("dc:title", SummaryInformation, "2", "vt:lpwstr", Core, DataTypeEnum.String);
            Define("dc:subject", SummaryInformation, "3", "vt:lpwstr", Core, DataTypeEnum.String);
            Define("dc:creator", SummaryInformation, "4", "vt:lpwstr", Core, DataTypeEnum.String);
            Define("cp:keywords", SummaryInformation, "5", "vt:lpwstr", Core, DataTypeEnum.String);
            Define("dc:description", SummaryInformation, "6", "vt:lpwstr", Core, DataTypeEnum.String);
            Define("cp:lastModifiedBy", SummaryInformation, "8", "vt:lpwstr", Core, DataTypeEnum.String);
            Define("cp:revision", SummaryInformation, "9", "vt:lpwstr", Core, DataTypeEnum.String);
            Define("cp:lastPrinted", SummaryInformation, "11", "vt:filetime", Core, DataTypeEnum.DateTime);
            Define("dcterms:created", SummaryInformation, "12", "vt:filetime", Core, DataTypeEnum.DateTime);
            Define("dcterms:modified", SummaryInformation, "13", "vt:filetime", Core, DataTypeEnum.DateTime);
            Define("cp:category", DocumentSummaryInformation, "2", "vt:lpwstr", Core, DataTypeEnum.String);
            Define("cp:contentStatus", DocumentSummaryInformation, "27", "vt:lpwstr", Core, DataTypeEnum.String);

            Define("Template", SummaryInformation, "7", "vt:lpwstr", App, DataTypeEnum.String);
            Define("Pages", SummaryInformation, "14", "vt:i4", App, DataTypeEnum.Numeric);
            Define("Words", SummaryInformation, "15", "vt:i4", App, DataTypeEnum.Numeric);
            Define("Characters", SummaryInformation, "16", "vt:i4", App, DataTypeEnum.Numeric);
            Define("Application", SummaryInformation, "18", "vt:lpwstr", App, DataTypeEnum.String);
            Define("DocSecurity", SummaryInformation, "19", "vt:i4", App, DataTypeEnum.Numeric);
            Define("PresentationFormat", DocumentSummaryInformation, "3", "vt:lpwstr", App, DataTypeEnum.String);
            Define("Lines", DocumentSummaryInformation, "5", "vt:i4", App, DataTypeEnum.Numeric);
            Define("Paragraphs", DocumentSummaryInformation, "6", "vt:i4", App, DataTypeEnum.Numeric);
            Define("Slides", DocumentSummaryInformation, "7", "vt:i4", App, DataTypeEnum.Numeric);
            Define("Notes", DocumentSummaryInformation, "8", "vt:i4", App, DataTypeEnum.Numeric);
            Define("HiddenSlides", DocumentSummaryInformation, "9", "vt:i4", App, DataTypeEnum.Numeric);
            Define("MMClips", DocumentSummaryInformation, "10", "vt:i4", App, DataTypeEnum.Numeric);
            Define("Manager", DocumentSummaryInformation, "14", "vt:lpwstr", App, DataTypeEnum.String);
            Define("Company", DocumentSummaryInformation, "15", "vt:lpwstr", App, DataTypeEnum.String);
            Define("CharactersWithSpaces", DocumentSummaryInformation, "17", "vt:i4", App, DataTypeEnum.Numeric);
            Define("AppVersion", DocumentSummaryInformation, "23", "vt:lpwstr", App, DataTypeEnum.String);
        }

        private void Define(string elementName, string propertySetId, string propertyId, string nativeDbType, string sectionName, DataTypeEnum dataType)
        {
            Add(elementName, new PropertyDefinition(propertySetId, propertyId, nativeDbType, sectionName, dataType));
        }
    }
}
