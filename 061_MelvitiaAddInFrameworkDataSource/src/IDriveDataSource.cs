namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInBase()]
    public interface IDriveDataSource
    {
        DataSourceInformation GetInformation();

        void Initialize(ExecutionContext executionContext, ProviderInitializationInformation initializationInformation);

        Item[] GetChildren(ExecutionContext executionContext, Item parentItem, bool containerOnly);

        GetPropertyResponse GetPropertiesForItems(ExecutionContext executionContext, Item[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings);

        ItemDataResponse GetItemFromData(ExecutionContext executionContext, string data);

        Command[] GetCommands(ExecutionContext executionContext, CommandContext context, Command[] currentCommands);

        CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext context);

        Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path);

        Item[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths);

        IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(ExecutionContext executionContext, Identifier[] itemIds);

        string GetProviderPermanentId(ExecutionContext executionContext);

        string GetItemPermanentId(ExecutionContext executionContext, Item item);

        DownloadResponse Download(ExecutionContext executionContext, Item item, FilePath filePath);

        UploadResponse Upload(ExecutionContext executionContext, Item container, FilePath filePath, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties);

        CommandResult Delete(ExecutionContext executionContext, Item[] itemsToDelete);

        CommandResult Move(ExecutionContext executionContext, Item[] itemsToMove, Item targetLocation);

        CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName);

        GetReferenceResponse GetReferences(ExecutionContext executionContext, Item[] items);

        KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters);

        byte[] GetThumbnail(ExecutionContext executionContext, Item item, int maximumSize);

        VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] versionIdentityProperties);

        void SignOut(ExecutionContext executionContext);

        void SignIn(ExecutionContext executionContext);

        void SingleSignOnLoginStatusChanged(bool isLoggedIn);

        void About(ExecutionContext executionContext);

        string GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem);

        KeyValuePair[] GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, RelativePath[] path);

        AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, RelativePath[] sourceItems, FolderRelativePath targetFolder, FileOperations allowedOperations);

        string GetPropertyDisplayNameFromSystemName(string systemName);

        Item NewFolder(ExecutionContext executionContext, Item parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix);

        void Shutdown(ExecutionContext executionContext);

        TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, KeyValuePair[] customParameters);

        UploadSettings GetUploadSettings(ExecutionContext executionContext, long[] fileSizesInNextLevel);

        LockResponse LockFile(ExecutionContext executionContext, Item item);

        LockResponse UnlockFile(ExecutionContext executionContext, Item item);

        LockStatusResponse GetLockStatus(ExecutionContext executionContext, Item[] items);
    }
}
