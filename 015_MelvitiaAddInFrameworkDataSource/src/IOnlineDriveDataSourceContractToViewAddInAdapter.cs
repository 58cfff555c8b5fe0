namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters {
    using global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IOnlineDriveDataSourceContractToViewAddInAdapter : global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IOnlineDriveDataSource {
        
        private IOnlineDriveDataSourceContract _contract;
        
        private ContractHandle _handle;
        
        public IOnlineDriveDataSourceContractToViewAddInAdapter(IOnlineDriveDataSourceContract contract) {
            this._contract = contract;
            this._handle = new ContractHandle(contract);
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation GetInformation() {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceInformationAddInAdapter.ContractToViewAdapter(_contract.GetInformation());
        }
        
        public void Initialize(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProviderInitializationInformation initializationInformation) {
            _contract.Initialize(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ProviderInitializationInformationAddInAdapter.ViewToContractAdapter(initializationInformation));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetChildren(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item parentItem, bool containerOnly) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(_contract.GetChildren(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(parentItem), containerOnly));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertyResponse GetPropertiesForItems(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] propertyDefinitionIds, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertySettings settings) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetPropertyResponseAddInAdapter.ContractToViewAdapter(_contract.GetPropertiesForItems(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(items), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierArrayAddInAdapter.ViewToContractAdapter(propertyDefinitionIds), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetPropertySettingsAddInAdapter.ViewToContractAdapter(settings)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse GetItemFromData(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string data) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemDataResponseAddInAdapter.ContractToViewAdapter(_contract.GetItemFromData(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), data));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] GetCommands(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext context, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] currentCommands) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandArrayAddInAdapter.ContractToViewAdapter(_contract.GetCommands(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandContextAddInAdapter.ViewToContractAdapter(context), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandArrayAddInAdapter.ViewToContractAdapter(currentCommands)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult ExecuteCommand(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string commandId, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext context) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(_contract.ExecuteCommand(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), commandId, global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandContextAddInAdapter.ViewToContractAdapter(context)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item GetOrCreateFolder(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath path) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(_contract.GetOrCreateFolder(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FolderRelativePathAddInAdapter.ViewToContractAdapter(path)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetItemsByPaths(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] paths) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(_contract.GetItemsByPaths(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(paths)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] itemIds) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierAndItemKeyValuePairArrayAddInAdapter.ContractToViewAdapter(_contract.GetItemsByPermanentIds(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierArrayAddInAdapter.ViewToContractAdapter(itemIds)));
        }
        
        public string GetProviderPermanentId(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            return _contract.GetProviderPermanentId(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetItemPermanentId(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item) {
            return _contract.GetItemPermanentId(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DownloadResponse Download(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath filePath) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DownloadResponseAddInAdapter.ContractToViewAdapter(_contract.Download(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(filePath)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse Upload(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item container, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath filePath, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExistingItemInformation itemExistence, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ReferencedItem[] children, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ReferencedItem[] circularReferencesToUploadedItem, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] properties) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.UploadResponseAddInAdapter.ContractToViewAdapter(_contract.Upload(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(container), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(filePath), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExistingItemInformationAddInAdapter.ViewToContractAdapter(itemExistence), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ReferencedItemArrayAddInAdapter.ViewToContractAdapter(children), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ReferencedItemArrayAddInAdapter.ViewToContractAdapter(circularReferencesToUploadedItem), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(properties)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Delete(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] itemsToDelete) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(_contract.Delete(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(itemsToDelete)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Move(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] itemsToMove, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item targetLocation) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(_contract.Move(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(itemsToMove), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(targetLocation)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Rename(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item itemToRename, string newName) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(_contract.Rename(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(itemToRename), newName));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse GetReferences(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetReferenceResponseAddInAdapter.ContractToViewAdapter(_contract.GetReferences(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] ExecuteMethod(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string method, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] parameters) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(_contract.ExecuteMethod(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), method, global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(parameters)));
        }
        
        public byte[] GetThumbnail(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, int maximumSize) {
            return _contract.GetThumbnail(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item), maximumSize);
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation GetVersionInformation(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] versionIdentityProperties) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.VersionInformationAddInAdapter.ContractToViewAdapter(_contract.GetVersionInformation(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(versionIdentityProperties)));
        }
        
        public void SignOut(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            _contract.SignOut(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SignIn(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            _contract.SignIn(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SingleSignOnLoginStatusChanged(bool isLoggedIn) {
            _contract.SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        
        public void About(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            _contract.About(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetInventorProjectFile(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath relativePathOfItem) {
            return _contract.GetInventorProjectFile(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(relativePathOfItem));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] GetOverridePathPrefixForRelatedData(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] path) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(_contract.GetOverridePathPrefixForRelatedData(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(path)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults IsFileOperationAllowed(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] sourceItems, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath targetFolder, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FileOperations allowedOperations) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.AllowedFileOperationResultsAddInAdapter.ContractToViewAdapter(_contract.IsFileOperationAllowed(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(sourceItems), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FolderRelativePathAddInAdapter.ViewToContractAdapter(targetFolder), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FileOperationsAddInAdapter.ViewToContractAdapter(allowedOperations)));
        }
        
        public string GetPropertyDisplayNameFromSystemName(string systemName) {
            return _contract.GetPropertyDisplayNameFromSystemName(systemName);
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item NewFolder(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item parentFolder, string desiredPrefix, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] existingItemsWithPrefix) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(_contract.NewFolder(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(parentFolder), desiredPrefix, global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(existingItemsWithPrefix)));
        }
        
        public void Shutdown(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext) {
            _contract.Shutdown(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationResponse TranslateItem(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, string translationType, string outputPath, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] customParameters) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.TranslationResponseAddInAdapter.ContractToViewAdapter(_contract.TranslateItem(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item), translationType, outputPath, global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(customParameters)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadSettings GetUploadSettings(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, long[] fileSizesInNextLevel) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.UploadSettingsAddInAdapter.ContractToViewAdapter(_contract.GetUploadSettings(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), fileSizesInNextLevel));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse LockFile(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResponseAddInAdapter.ContractToViewAdapter(_contract.LockFile(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse UnlockFile(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResponseAddInAdapter.ContractToViewAdapter(_contract.UnlockFile(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item)));
        }
        
        public global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse GetLockStatus(global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, global::Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items) {
            return global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusResponseAddInAdapter.ContractToViewAdapter(_contract.GetLockStatus(global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), global::Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }
        
        internal IOnlineDriveDataSourceContract GetSourceContract() {
            return this._contract;
        }
    }
}
