namespace JALVIREX.Core {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JALVIREX.Core.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CacheIgnoredFailedRefResultMessage {
            get {
                return ResourceManager.GetString("CacheIgnoredFailedRefResultMessage", resourceCulture);
            }
        }
        
        internal static string CacheIgnoredNonCacheableRefResultMessage {
            get {
                return ResourceManager.GetString("CacheIgnoredNonCacheableRefResultMessage", resourceCulture);
            }
        }
        
        internal static string CachePhysicalMemoryLimitException {
            get {
                return ResourceManager.GetString("CachePhysicalMemoryLimitException", resourceCulture);
            }
        }
        
        internal static string CfgTypeEx_DefaultMustBeOneOfTheOptions {
            get {
                return ResourceManager.GetString("CfgTypeEx_DefaultMustBeOneOfTheOptions", resourceCulture);
            }
        }
        
        internal static string CfgTypeEx_OptionsCannotBeEmpty {
            get {
                return ResourceManager.GetString("CfgTypeEx_OptionsCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string CfgTypeEx_ValueCannotBeSet {
            get {
                return ResourceManager.GetString("CfgTypeEx_ValueCannotBeSet", resourceCulture);
            }
        }
        
        internal static string CfgTypeEx_ValueMustBeOneOfTheOptions {
            get {
                return ResourceManager.GetString("CfgTypeEx_ValueMustBeOneOfTheOptions", resourceCulture);
            }
        }
        
        internal static string ConfigEx_UnauthorizedAccess {
            get {
                return ResourceManager.GetString("ConfigEx_UnauthorizedAccess", resourceCulture);
            }
        }
        
        internal static string ConfigurationFileCorruptedEx {
            get {
                return ResourceManager.GetString("ConfigurationFileCorruptedEx", resourceCulture);
            }
        }
        
        internal static string CoreOpMgrCreateFileOpProvInstMsg {
            get {
                return ResourceManager.GetString("CoreOpMgrCreateFileOpProvInstMsg", resourceCulture);
            }
        }
        
        internal static string CoreOpMgrLoadFileOpProvConfigMsg {
            get {
                return ResourceManager.GetString("CoreOpMgrLoadFileOpProvConfigMsg", resourceCulture);
            }
        }
        
        internal static string CoreOpMgrLoadFileOpProvInstInfoMsg {
            get {
                return ResourceManager.GetString("CoreOpMgrLoadFileOpProvInstInfoMsg", resourceCulture);
            }
        }
        
        internal static string CoreOpMgrLoadProvPropMsg {
            get {
                return ResourceManager.GetString("CoreOpMgrLoadProvPropMsg", resourceCulture);
            }
        }
        
        internal static string CreateFileOperationProviderInstanceError_ActivateFailed {
            get {
                return ResourceManager.GetString("CreateFileOperationProviderInstanceError_ActivateFailed", resourceCulture);
            }
        }
        
        internal static string ExecuteProviderServiceEx_ProviderNotAvailable {
            get {
                return ResourceManager.GetString("ExecuteProviderServiceEx_ProviderNotAvailable", resourceCulture);
            }
        }
        
        internal static string FailedToFindCacheInstanceProviderException {
            get {
                return ResourceManager.GetString("FailedToFindCacheInstanceProviderException", resourceCulture);
            }
        }
        
        internal static string FailedToInitializeFrameworkCache {
            get {
                return ResourceManager.GetString("FailedToInitializeFrameworkCache", resourceCulture);
            }
        }
        
        internal static string FailedToResolveCacheTypeException {
            get {
                return ResourceManager.GetString("FailedToResolveCacheTypeException", resourceCulture);
            }
        }
        
        internal static string FileDoesNotExistForCacheException {
            get {
                return ResourceManager.GetString("FileDoesNotExistForCacheException", resourceCulture);
            }
        }
        
        internal static string FileOperationProviderEx_LoadFailed {
            get {
                return ResourceManager.GetString("FileOperationProviderEx_LoadFailed", resourceCulture);
            }
        }
        
        internal static string FileOperationProviderInstanceError_SetPropertiesFailureOnLoad {
            get {
                return ResourceManager.GetString("FileOperationProviderInstanceError_SetPropertiesFailureOnLoad", resourceCulture);
            }
        }
        
        internal static string FileOperationProviderInstanceEx_AddInTokenNotFound {
            get {
                return ResourceManager.GetString("FileOperationProviderInstanceEx_AddInTokenNotFound", resourceCulture);
            }
        }
        
        internal static string FileReferencesMissingForCacheItem {
            get {
                return ResourceManager.GetString("FileReferencesMissingForCacheItem", resourceCulture);
            }
        }
        
        internal static string FomInitFailed {
            get {
                return ResourceManager.GetString("FomInitFailed", resourceCulture);
            }
        }
        
        internal static string FomInitializeEx_AlreadyConfigured {
            get {
                return ResourceManager.GetString("FomInitializeEx_AlreadyConfigured", resourceCulture);
            }
        }
        
        internal static string FomInstanceEx_InitializationNotCompleted {
            get {
                return ResourceManager.GetString("FomInstanceEx_InitializationNotCompleted", resourceCulture);
            }
        }
        
        internal static string FomInstanceEx_NotConfigured {
            get {
                return ResourceManager.GetString("FomInstanceEx_NotConfigured", resourceCulture);
            }
        }
        
        internal static string FrameworkCacheConfigSectionNotFoundException {
            get {
                return ResourceManager.GetString("FrameworkCacheConfigSectionNotFoundException", resourceCulture);
            }
        }
        
        internal static string FrameworkCacheDisabledException {
            get {
                return ResourceManager.GetString("FrameworkCacheDisabledException", resourceCulture);
            }
        }
        
        internal static string FrameworkCacheInitExceptionDefMessage {
            get {
                return ResourceManager.GetString("FrameworkCacheInitExceptionDefMessage", resourceCulture);
            }
        }
        
        internal static string FrameworkCacheNotInitializedException {
            get {
                return ResourceManager.GetString("FrameworkCacheNotInitializedException", resourceCulture);
            }
        }
        
        internal static string GenericFrameworkCacheErrorStub {
            get {
                return ResourceManager.GetString("GenericFrameworkCacheErrorStub", resourceCulture);
            }
        }
        
        internal static string GetReferencesResultEx {
            get {
                return ResourceManager.GetString("GetReferencesResultEx", resourceCulture);
            }
        }
        
        internal static string GetReferencesResultEx_DuplicateId {
            get {
                return ResourceManager.GetString("GetReferencesResultEx_DuplicateId", resourceCulture);
            }
        }
        
        internal static string GetReferencesResultEx_InvalideFileRefId {
            get {
                return ResourceManager.GetString("GetReferencesResultEx_InvalideFileRefId", resourceCulture);
            }
        }
        
        internal static string IntegerCfgEx_DefaultMustBeInRange {
            get {
                return ResourceManager.GetString("IntegerCfgEx_DefaultMustBeInRange", resourceCulture);
            }
        }
        
        internal static string IntegerCfgEx_MinCannotBiggerThanMax {
            get {
                return ResourceManager.GetString("IntegerCfgEx_MinCannotBiggerThanMax", resourceCulture);
            }
        }
        
        internal static string IntegerCfgEx_ValueCannotBeSet {
            get {
                return ResourceManager.GetString("IntegerCfgEx_ValueCannotBeSet", resourceCulture);
            }
        }
        
        internal static string IntegerCfgEx_ValueMustBeInRange {
            get {
                return ResourceManager.GetString("IntegerCfgEx_ValueMustBeInRange", resourceCulture);
            }
        }
        
        internal static string InvalidConfigurationFileLocationException {
            get {
                return ResourceManager.GetString("InvalidConfigurationFileLocationException", resourceCulture);
            }
        }
        
        internal static string InvalidFileNameForCacheException {
            get {
                return ResourceManager.GetString("InvalidFileNameForCacheException", resourceCulture);
            }
        }
        
        internal static string MemoryCacheCreationFailedException {
            get {
                return ResourceManager.GetString("MemoryCacheCreationFailedException", resourceCulture);
            }
        }
        
        internal static string NotRootedFileNameForCacheException {
            get {
                return ResourceManager.GetString("NotRootedFileNameForCacheException", resourceCulture);
            }
        }
        
        internal static string NullCacheInstanceCreatedException {
            get {
                return ResourceManager.GetString("NullCacheInstanceCreatedException", resourceCulture);
            }
        }
        
        internal static string PrepareForReadEx_FileMustHaveAbsolutePath {
            get {
                return ResourceManager.GetString("PrepareForReadEx_FileMustHaveAbsolutePath", resourceCulture);
            }
        }
        
        internal static string PrepareForReadEx_FileNotExist {
            get {
                return ResourceManager.GetString("PrepareForReadEx_FileNotExist", resourceCulture);
            }
        }
        
        internal static string PrepareForWriteEx_FileMustHaveAbsolutePath {
            get {
                return ResourceManager.GetString("PrepareForWriteEx_FileMustHaveAbsolutePath", resourceCulture);
            }
        }
        
        internal static string PrepareForWriteEx_FileNotExist {
            get {
                return ResourceManager.GetString("PrepareForWriteEx_FileNotExist", resourceCulture);
            }
        }
        
        internal static string ProviderPropertyCfgEx_ValueIsNotAllowedToChange {
            get {
                return ResourceManager.GetString("ProviderPropertyCfgEx_ValueIsNotAllowedToChange", resourceCulture);
            }
        }
        
        internal static string ProviderUpdatedInBetweenOperationsEx {
            get {
                return ResourceManager.GetString("ProviderUpdatedInBetweenOperationsEx", resourceCulture);
            }
        }
        
        internal static string ReadOnlyFileEx {
            get {
                return ResourceManager.GetString("ReadOnlyFileEx", resourceCulture);
            }
        }
        
        internal static string ReferenceContainsNullPath {
            get {
                return ResourceManager.GetString("ReferenceContainsNullPath", resourceCulture);
            }
        }
        
        internal static string RepairFileOperationProviderInstanceEx_ProviderFailedToActivate {
            get {
                return ResourceManager.GetString("RepairFileOperationProviderInstanceEx_ProviderFailedToActivate", resourceCulture);
            }
        }
        
        internal static string SetInitializationSettingEx_PipelineNotExist {
            get {
                return ResourceManager.GetString("SetInitializationSettingEx_PipelineNotExist", resourceCulture);
            }
        }
        
        internal static string SourceFileEx_FileMustHaveAbsolutePath {
            get {
                return ResourceManager.GetString("SourceFileEx_FileMustHaveAbsolutePath", resourceCulture);
            }
        }
        
        internal static string SourceFileEx_FileNotExist {
            get {
                return ResourceManager.GetString("SourceFileEx_FileNotExist", resourceCulture);
            }
        }
    }
}
