namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IOfflineDriveDataSourceContractToViewAddInAdapter : Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IOfflineDriveDataSource {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.IOfflineDriveDataSourceContract _contract;
        
        private System.AddIn.Pipeline.ContractHandle _handle;
        
        static IOfflineDriveDataSourceContractToViewAddInAdapter() {
        }
        
        public IOfflineDriveDataSourceContractToViewAddInAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.IOfflineDriveDataSourceContract contract) {
            _contract = contract;
            _handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }
        
        public void InitializeOfflineMode(System.DateTime oldestFileAllowed, string workspaceLocation) {
            _contract.InitializeOfflineMode(oldestFileAllowed, workspaceLocation);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges ComputeChangesWhileOffline(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext context) {
            return OfflineComputedChangesAddInAdapter.ContractToViewAdapter(_contract.ComputeChangesWhileOffline(ExecutionContextAddInAdapter.ViewToContractAdapter(context)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation GetInformation() {
            return DataSourceInformationAddInAdapter.ContractToViewAdapter(_contract.GetInformation());
        }
        
        public void Initialize(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProviderInitializationInformation initializationInformation) {
            _contract.Initialize(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ProviderInitializationInformationAddInAdapter.ViewToContractAdapter(initializationInformation));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetChildren(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item parentItem, bool containerOnly) {
            return ItemArrayAddInAdapter.ContractToViewAdapter(_contract.GetChildren(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(parentItem), containerOnly));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertyResponse GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] propertyDefinitionIds, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertySettings settings) {
            return GetPropertyResponseAddInAdapter.ContractToViewAdapter(_contract.GetPropertiesForItems(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(items), IdentifierArrayAddInAdapter.ViewToContractAdapter(propertyDefinitionIds), GetPropertySettingsAddInAdapter.ViewToContractAdapter(settings)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string data) {
            return ItemDataResponseAddInAdapter.ContractToViewAdapter(_contract.GetItemFromData(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), data));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] GetCommands(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext context, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] currentCommands) {
            return CommandArrayAddInAdapter.ContractToViewAdapter(_contract.GetCommands(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), CommandContextAddInAdapter.ViewToContractAdapter(context), CommandArrayAddInAdapter.ViewToContractAdapter(currentCommands)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string commandId, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext context) {
            return CommandResultAddInAdapter.ContractToViewAdapter(_contract.ExecuteCommand(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), commandId, CommandContextAddInAdapter.ViewToContractAdapter(context)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath path) {
            return ItemAddInAdapter.ContractToViewAdapter(_contract.GetOrCreateFolder(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), FolderRelativePathAddInAdapter.ViewToContractAdapter(path)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] paths) {
            return ItemArrayAddInAdapter.ContractToViewAdapter(_contract.GetItemsByPaths(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathArrayAddInAdapter.ViewToContractAdapter(paths)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] itemIds) {
            return IdentifierAndItemKeyValuePairArrayAddInAdapter.ContractToViewAdapter(_contract.GetItemsByPermanentIds(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), IdentifierArrayAddInAdapter.ViewToContractAdapter(itemIds)));
        }
        
        public string GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            return _contract.GetProviderPermanentId(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item) {
            return _contract.GetItemPermanentId(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DownloadResponse Download(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath filePath) {
            return DownloadResponseAddInAdapter.ContractToViewAdapter(_contract.Download(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), FilePathAddInAdapter.ViewToContractAdapter(filePath)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse Upload(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item container, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath filePath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExistingItemInformation itemExistence, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ReferencedItem[] children, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ReferencedItem[] circularReferencesToUploadedItem, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] properties) {
            return UploadResponseAddInAdapter.ContractToViewAdapter(_contract.Upload(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(container), FilePathAddInAdapter.ViewToContractAdapter(filePath), ExistingItemInformationAddInAdapter.ViewToContractAdapter(itemExistence), ReferencedItemArrayAddInAdapter.ViewToContractAdapter(children), ReferencedItemArrayAddInAdapter.ViewToContractAdapter(circularReferencesToUploadedItem), KeyValuePairArrayAddInAdapter.ViewToContractAdapter(properties)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Delete(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] itemsToDelete) {
            return CommandResultAddInAdapter.ContractToViewAdapter(_contract.Delete(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(itemsToDelete)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Move(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] itemsToMove, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item targetLocation) {
            return CommandResultAddInAdapter.ContractToViewAdapter(_contract.Move(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(itemsToMove), ItemAddInAdapter.ViewToContractAdapter(targetLocation)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Rename(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item itemToRename, string newName) {
            return CommandResultAddInAdapter.ContractToViewAdapter(_contract.Rename(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(itemToRename), newName));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse GetReferences(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items) {
            return GetReferenceResponseAddInAdapter.ContractToViewAdapter(_contract.GetReferences(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string method, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] parameters) {
            return KeyValuePairArrayAddInAdapter.ContractToViewAdapter(_contract.ExecuteMethod(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), method, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(parameters)));
        }
        
        public byte[] GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, int maximumSize) {
            return _contract.GetThumbnail(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), maximumSize);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] versionIdentityProperties) {
            return VersionInformationAddInAdapter.ContractToViewAdapter(_contract.GetVersionInformation(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), FilePathAddInAdapter.ViewToContractAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(versionIdentityProperties)));
        }
        
        public void SignOut(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            _contract.SignOut(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SignIn(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            _contract.SignIn(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SingleSignOnLoginStatusChanged(bool isLoggedIn) {
            _contract.SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        
        public void About(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            _contract.About(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath relativePathOfItem) {
            return _contract.GetInventorProjectFile(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathAddInAdapter.ViewToContractAdapter(relativePathOfItem));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] path) {
            return KeyValuePairArrayAddInAdapter.ContractToViewAdapter(_contract.GetOverridePathPrefixForRelatedData(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathArrayAddInAdapter.ViewToContractAdapter(path)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] sourceItems, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath targetFolder, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FileOperations allowedOperations) {
            return AllowedFileOperationResultsAddInAdapter.ContractToViewAdapter(_contract.IsFileOperationAllowed(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathArrayAddInAdapter.ViewToContractAdapter(sourceItems), FolderRelativePathAddInAdapter.ViewToContractAdapter(targetFolder), FileOperationsAddInAdapter.ViewToContractAdapter(allowedOperations)));
        }
        
        public string GetPropertyDisplayNameFromSystemName(string systemName) {
            return _contract.GetPropertyDisplayNameFromSystemName(systemName);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item NewFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item parentFolder, string desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] existingItemsWithPrefix) {
            return ItemAddInAdapter.ContractToViewAdapter(_contract.NewFolder(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(parentFolder), desiredPrefix, RelativePathArrayAddInAdapter.ViewToContractAdapter(existingItemsWithPrefix)));
        }
        
        public void Shutdown(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            _contract.Shutdown(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationResponse TranslateItem(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, string translationType, string outputPath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] customParameters) {
            return TranslationResponseAddInAdapter.ContractToViewAdapter(_contract.TranslateItem(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), translationType, outputPath, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(customParameters)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadSettings GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, long[] fileSizesInNextLevel) {
            return UploadSettingsAddInAdapter.ContractToViewAdapter(_contract.GetUploadSettings(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), fileSizesInNextLevel));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse LockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item) {
            return LockResponseAddInAdapter.ContractToViewAdapter(_contract.LockFile(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse UnlockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item) {
            return LockResponseAddInAdapter.ContractToViewAdapter(_contract.UnlockFile(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items) {
            return LockStatusResponseAddInAdapter.ContractToViewAdapter(_contract.GetLockStatus(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }

        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider.IOfflineDriveDataSourceContract GetSourceContract() {
            return _contract;
        }
    }
}
