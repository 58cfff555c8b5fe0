/*
 * Holds fixed string keys: provider property names for Inventor project-file and reference data,
 * and one reference id.
 */
namespace JALVIREX.AddIns.FileServices.Inventor
{
    public static class ProviderPropertyNames
    {
        /// <summary>
        /// These are static readonly rather than const, so other assemblies read the values at run
        /// time instead of embedding them when they compile.
        /// </summary>
        public static readonly string InventorProjectFile = "Inventor.ProjectFile";
        public static readonly string InventorProjectFileUsed = "Inventor.ProjectFile.Used";
        public static readonly string InventorProjectFileAsRef = "Inventor.ProjectFile.ReturnAsRef";
        public static readonly string InventorProjectFileResolvedWithReturn= "Inventor.ProjectFile.ResolvedWith.Return";
        public static readonly string InventorProjectFileResolvedWithResult = "Inventor.ProjectFile.ResolvedWith.Result";

        /// <summary>
        /// Return and Result keys come in pairs that differ only in their last segment, for example
        /// IsCloudFile.Return and IsCloudFile.Result.
        /// </summary>
        public static readonly string InventorReferenceIsCloudFileReturn = "Inventor.Reference.IsCloudFile.Return";
        public static readonly string InventorReferenceIsCloudFileResult = "Inventor.Reference.IsCloudFile.Result";

        public static readonly string InventorReferencePermanentDriveIdReturn = "Inventor.Reference.PermanentDriveId.Return";
        public static readonly string InventorReferencePermanentDriveIdResult = "Inventor.Reference.PermanentDriveId.Result";
    }

    public static class FileReferenceIds
    {
        public static readonly string ProjectFileAsReference = "PROJECT_FILE";
    }
}
