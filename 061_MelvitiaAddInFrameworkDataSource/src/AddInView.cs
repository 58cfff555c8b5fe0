using System.CodeDom.Compiler;
using System.AddIn;
using System.AddIn.Pipeline;
using System.Collections.Generic;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using DS = System.DateTime;
    using System;

    /// <summary>
    /// An ISecureSettingsProvider will have access to settings that are stored "securely"
    /// (usually in the Windows or Macintosh key store).
    /// </summary>
    public interface ISecureSettingsProvider
    {
        /// <summary>
        /// Gets a value previously set with AddOrUpdate.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <param name="entropy">
        /// Array of additional entropy for encryption. For a given key, the application
        /// must always pass in the same array value for this IV. In order to hide (but not 
        /// protect) the parameters from simple view hacks, add-ins should pass their P/Invoke
        /// GUID. It's recommended that the Entropy field has the same length as the data value
        /// being protected. Most algorithms are limited to byte[8], byte[16], or byte[32] (if
        /// the underlying cryptographic blocks are 64-, 128-, or 256-bit wide algorithms; 
        /// resectively).
        /// </param>
        /// <returns>The value of key. If key is not found, null is returned.</returns>
        string GetValue(string key, byte[] entropy);

        /// <summary>
        /// Adds or sets a setting value with the specified key.
        /// </summary>
        /// <param name="key">The key of the setting to add or update.</param>
        /// <param name="value">The value to set for the key.</param>
        /// <param name="entropy">
        /// Array of additional entropy for encryption. When this property is passed, the
        /// same array value must always be passed for this parameter. In order to hide
        /// (but not protect) the parameters from simple view hacks, add-ins should pass
        /// their P/Invoke GUID. As a rule of thumb, the Entropy parameter should have the
        /// same length as the data value being protected. Most algorithms are limited to
        /// 8 byte, 16 byte, or 32 byte arrays (if the underlying cryptographic blocks are
        /// 64-bit, 128-bit, or 256-bit wide algorithms; resectively).
        /// </param>
        void AddOrUpdate(string key, string value, byte[] entropy);
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [AddInBase()]
    public interface ISettingsProvider
    {

        void AddOrUpdate(string key, string value);

        string GetValue(string key);
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [AddInBase()]
    public interface IWorkspaceDataSource : Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSource
    {

        /// <summary>
        /// Create a Junction Point in the workspace that points to an
        /// existing folder.
        /// </summary>
        /// <param name="junctionPoint">Folder that will contain the
        /// Junction Point</param>
        void SetJunctionPoint(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath junctionPoint);

        /// <summary>
        /// Convert a RelativePath to a full path using the
        /// DriveDataSource logic.
        /// </summary>
        /// <param name="relativePath">A relative path to map
        /// into the workspace</param>
        /// <returns>The full path that this relative path maps
        /// to in the workspace</returns>
        string RelativePathToFullPath(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath relativePath);

        void CreateDummyFiles(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] paths);

        void FixReferences(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath fileToFix, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath finalDestinationPath, string inventorProjectFileFullPath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference[] updatedReferences);

        Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath GetMappedPath(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath sourceRelativePath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath defaultRelativePath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath[] pathPrefixOverrides);

        void OverrideRootPathLength(int length);

        bool DoDwgsRequireInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath[] dwgFiles);
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum ItemExistence
    {

        Exists,

        DoesNotExist,

        DoNotKnowIfItemExists,
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum LockResult
    {

        Success,

        FileLockedByAnotherUser,

        LockNotSupported,

        LockRequired,

        Failure,
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum LockState
    {

        LockingNotSupported,

        Unknown,

        NotLocked,

        LockedByMe,

        LockedByOther,
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum LogType
    {

        Verbose,

        Debug,

        Information,

        Warning,

        Error,

        Fatal,
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum NotificationIcon
    {

        None,

        Info,

        Warning,

        Error,
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum ProxyType
    {

        None,

        Windows,

        Manual,
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum SingleSignOnEnvironment
    {

        Production,

        Staging,

        Development,
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum TranslationStatus
    {

        Success,

        ItemNotFound,

        DriveOffline,

        NotSupported,

        Failed,
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum UploadedItemStatus
    {

        Created,

        Updated,

        NoChange,
    }

    /// <summary>
    /// Return type of GetVersionInformation()
    /// </summary>
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum VersionInformation
    {

        // Failed to get version information.

        Unknown,

        // I can't provide version information.

        VersionInformationNotSupported,

        // The check-sums don't match, but your version information is insufficient to determine
        // whether my version is older of newer.  I know this because you gave me a current value
        // that isn't the same as the original value you gave me last time.
        NoMatch,

        // Either the state is in conflict or the local file is modified at an unreachable version.
        OlderVersion,

        // The local version is identical to the latest version.
        LatestVersion,

        // The check-sums don't match, but your versioning information proves that the local file
        // and the remote file are modified versions of the same remote version.
        ModifiedLatestVersion,

        // The check-sums don't match, but your versioning information proves that the local file
        // is a modified version of a file that is stale.
        ModifiedOlderVersion,
    }

    namespace Bridges
    {

        [GeneratedCode("PipelineBuilder", "1.0.0.0")]
        public interface IBridgeProvider
        {

            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation ProviderInformation
            {
                get;
            }

            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string method, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] parameters);

            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] paths);

            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, string localFileName, DS createDate, DS originalLastModifiedDate, DS currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] propertiesFromDownload);
        }

        [GeneratedCode("PipelineBuilder", "1.0.0.0")]
        [AddInBase()]
        public interface IDataSourceBridge
        {

            void InitializeBridge(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ILogger logger);

            bool SupportsProviders(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation source, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation destination, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeOperation bridgeOperation);

            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ShouldUploadItemsResponse ShouldUploadItems(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider source, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider destination, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship relationship, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadableItem[] items);

            void UploadCompleted(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider source, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider destination, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.ProviderRelationship relationship, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.UploadedItem[] items);

            /// <summary>
            /// Gets the local state of the item.
            /// </summary>
            /// <param name="primaryItem">Item to determine local state for.</param>
            /// <param name="workspaceItem">Corresponding item in workspace.</param>
            /// <returns>Local state of the file.</returns>
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.LocalState GetLocalState(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider primaryProvider, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item primaryItem, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider workspaceProvider, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item workspaceItem);
        }

        [GeneratedCode("PipelineBuilder", "1.0.0.0")]
        public enum BridgeOperation
        {

            Upload,

            GetLocalState,
        }

        [GeneratedCode("PipelineBuilder", "1.0.0.0")]
        public enum LocalState
        {

            New,

            Stale,

            Modified,

            Cached,

            NotCached,

            Error,

            Conflict,

            NotApplicable,

            NonNewFolder,
        }

        [GeneratedCode("PipelineBuilder", "1.0.0.0")]
        public enum ProviderRelationship
        {

            SourceIsWorkspaceForDestination,

            DestinationIsWorkspaceForSource,

            SourceAndDestinationAreUnrelated,
        }
    }
}
