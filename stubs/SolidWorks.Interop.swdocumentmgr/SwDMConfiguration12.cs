// Stand-in for the document manager interop interface SwDMConfiguration12.
namespace SolidWorks.Interop.swdocumentmgr
{
    public interface SwDMConfiguration12 : SwDMConfiguration
    {
        bool SetCustomProperty(string FieldName, string newValue);
        bool IsSpeedPak();
        void GetReferencesInformation2(out object names, out object types, out object isSuppressed, out object isVirtual);
        object GetPreviewPNGBitmapBytes(out SwDmPreviewError error);
        object GetPreviewBitmapBytes(out SwDmPreviewError error);
        string GetParentConfigurationName();
        int GetID();
        object GetComponents();
        int GetAllCustomPropertyNamesAndValues(out object names, out object types, out object resolvedValues, out object rawValues);
        bool DeleteCustomProperty(string FieldName);
        bool AddCustomProperty(string FieldName, SwDmCustomInfoType FieldType, string FieldValue);
    }
}
