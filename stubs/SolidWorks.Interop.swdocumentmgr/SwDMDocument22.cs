// Stand-in for the document manager interop interface SwDMDocument22.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMDocument22 : SwDMDocument14
    {
        SwDMConfigurationMgr ConfigurationManager { get; }
        string Title { get; set; }
        string Subject { get; set; }
        string Author { get; set; }
        string Keywords { get; set; }
        string Comments { get; set; }
        string LastSavedBy { get; set; }
        string CreationDate { get; }
        string LastSavedDate { get; }
        SwDmToolboxPartType ToolboxPart { get; }
        string[] GetCustomPropertyNames();
        string GetCustomPropertyValues(string FieldName, out SwDmCustomInfoType FieldType, out string LinkedTo);
        int GetCustomPropertyCount();
        int GetVersion();
        object GetCutListItems2();
        string[] WhereUsed(SwDMSearchOption pSrcOption);
        void SetCustomProperty(string FieldName, string newValue);
        bool AddCustomProperty(string FieldName, SwDmCustomInfoType FieldType, string FieldValue);
        bool DeleteCustomProperty(string FieldName);
        SwDmDocumentSaveError SaveAs(string newFileName);
        SwDmDocumentSaveError Save();
        void ReplaceReference(string origReference, string newReference);
        object GetViews();
        string[] GetTableNames(SwDmTableType tableType);
        SwDMTable GetTable(string tableName);
        object GetSheets();
        void GetSheetProperties(string sheetName, out object properties);
        string[] GetSheetNames();
        int GetSheetFormatPath(string sheetName, out string formatPath);
        int GetSheetCount();
        int GetExternalFeatureReferences2(SwDMExternalReferenceOption2 pExtRefOption);
        void GetChangedReferences(out object oldReferences, out object newReferences);
        string GetActiveSheetName();
    }
}
