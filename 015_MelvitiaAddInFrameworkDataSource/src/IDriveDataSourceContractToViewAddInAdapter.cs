namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System;
    using System.Security;
    using System.CodeDom.Compiler;
    using System.AddIn.Pipeline;
    using System.AddIn.Contract;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IDriveDataSourceContractToViewAddInAdapter : Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSource
    {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract _contract;
        
        private ContractHandle _handle;
        
        public IDriveDataSourceContractToViewAddInAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract contract)
        {
            this._contract = contract;
            this._handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation GetInformation()
        {
            return DataSourceInformationAddInAdapter.ContractToViewAdapter(this._contract.GetInformation());
        }
        
        public void Initialize(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProviderInitializationInformation initializationInformation)
        {
            this._contract.Initialize(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ProviderInitializationInformationAddInAdapter.ViewToContractAdapter(initializationInformation));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetChildren(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item parentItem, bool containerOnly)
        {
            return ItemArrayAddInAdapter.ContractToViewAdapter(this._contract.GetChildren(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(parentItem), containerOnly));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertyResponse GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] propertyDefinitionIds, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertySettings settings)
        {
            return GetPropertyResponseAddInAdapter.ContractToViewAdapter(this._contract.GetPropertiesForItems(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(items), IdentifierArrayAddInAdapter.ViewToContractAdapter(propertyDefinitionIds), GetPropertySettingsAddInAdapter.ViewToContractAdapter(settings)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string data)
        {
            return ItemDataResponseAddInAdapter.ContractToViewAdapter(this._contract.GetItemFromData(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), data));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] GetCommands(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext context, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] currentCommands)
        {
            return CommandArrayAddInAdapter.ContractToViewAdapter(this._contract.GetCommands(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), CommandContextAddInAdapter.ViewToContractAdapter(context), CommandArrayAddInAdapter.ViewToContractAdapter(currentCommands)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string commandId, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext context)
        {
            return CommandResultAddInAdapter.ContractToViewAdapter(this._contract.ExecuteCommand(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), commandId, CommandContextAddInAdapter.ViewToContractAdapter(context)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath path)
        {
            return ItemAddInAdapter.ContractToViewAdapter(this._contract.GetOrCreateFolder(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), FolderRelativePathAddInAdapter.ViewToContractAdapter(path)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] paths)
        {
            return ItemArrayAddInAdapter.ContractToViewAdapter(this._contract.GetItemsByPaths(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathArrayAddInAdapter.ViewToContractAdapter(paths)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] itemIds)
        {
            return IdentifierAndItemKeyValuePairArrayAddInAdapter.ContractToViewAdapter(this._contract.GetItemsByPermanentIds(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), IdentifierArrayAddInAdapter.ViewToContractAdapter(itemIds)));
        }
        
        public string GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            return this._contract.GetProviderPermanentId(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item)
        {
            return this._contract.GetItemPermanentId(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DownloadResponse Download(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath filePath)
        {
            return DownloadResponseAddInAdapter.ContractToViewAdapter(this._contract.Download(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), FilePathAddInAdapter.ViewToContractAdapter(filePath)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse Upload(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item container, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath filePath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExistingItemInformation itemExistence, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ReferencedItem[] children, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ReferencedItem[] circularReferencesToUploadedItem, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] properties)
        {
            return UploadResponseAddInAdapter.ContractToViewAdapter(this._contract.Upload(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(container), FilePathAddInAdapter.ViewToContractAdapter(filePath), ExistingItemInformationAddInAdapter.ViewToContractAdapter(itemExistence), ReferencedItemArrayAddInAdapter.ViewToContractAdapter(children), ReferencedItemArrayAddInAdapter.ViewToContractAdapter(circularReferencesToUploadedItem), KeyValuePairArrayAddInAdapter.ViewToContractAdapter(properties)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Delete(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] itemsToDelete)
        {
            return CommandResultAddInAdapter.ContractToViewAdapter(this._contract.Delete(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(itemsToDelete)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Move(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] itemsToMove, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item targetLocation)
        {
            return CommandResultAddInAdapter.ContractToViewAdapter(this._contract.Move(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(itemsToMove), ItemAddInAdapter.ViewToContractAdapter(targetLocation)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Rename(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item itemToRename, string newName)
        {
            return CommandResultAddInAdapter.ContractToViewAdapter(this._contract.Rename(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(itemToRename), newName));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse GetReferences(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items)
        {
            return GetReferenceResponseAddInAdapter.ContractToViewAdapter(this._contract.GetReferences(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string method, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] parameters)
        {
            return KeyValuePairArrayAddInAdapter.ContractToViewAdapter(this._contract.ExecuteMethod(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), method, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(parameters)));
        }
        
        public byte[] GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, int maximumSize)
        {
            return this._contract.GetThumbnail(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), maximumSize);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] versionIdentityProperties)
        {
            return VersionInformationAddInAdapter.ContractToViewAdapter(this._contract.GetVersionInformation(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), FilePathAddInAdapter.ViewToContractAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(versionIdentityProperties)));
        }
        
        public void SignOut(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            this._contract.SignOut(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SignIn(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            this._contract.SignIn(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            this._contract.SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        
        public void About(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            this._contract.About(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath relativePathOfItem)
        {
            return this._contract.GetInventorProjectFile(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathAddInAdapter.ViewToContractAdapter(relativePathOfItem));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] path)
        {
            return KeyValuePairArrayAddInAdapter.ContractToViewAdapter(this._contract.GetOverridePathPrefixForRelatedData(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathArrayAddInAdapter.ViewToContractAdapter(path)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] sourceItems, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath targetFolder, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FileOperations allowedOperations)
        {
            return AllowedFileOperationResultsAddInAdapter.ContractToViewAdapter(this._contract.IsFileOperationAllowed(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), RelativePathArrayAddInAdapter.ViewToContractAdapter(sourceItems), FolderRelativePathAddInAdapter.ViewToContractAdapter(targetFolder), FileOperationsAddInAdapter.ViewToContractAdapter(allowedOperations)));
        }
        
        public string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return this._contract.GetPropertyDisplayNameFromSystemName(systemName);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item NewFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item parentFolder, string desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] existingItemsWithPrefix)
        {
            return ItemAddInAdapter.ContractToViewAdapter(this._contract.NewFolder(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(parentFolder), desiredPrefix, RelativePathArrayAddInAdapter.ViewToContractAdapter(existingItemsWithPrefix)));
        }
        
        public void Shutdown(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            this._contract.Shutdown(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationResponse TranslateItem(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, string translationType, string outputPath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] customParameters)
        {
            return TranslationResponseAddInAdapter.ContractToViewAdapter(this._contract.TranslateItem(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item), translationType, outputPath, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(customParameters)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadSettings GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return UploadSettingsAddInAdapter.ContractToViewAdapter(this._contract.GetUploadSettings(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), fileSizesInNextLevel));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse LockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item)
        {
            return LockResponseAddInAdapter.ContractToViewAdapter(this._contract.LockFile(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse UnlockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item)
        {
            return LockResponseAddInAdapter.ContractToViewAdapter(this._contract.UnlockFile(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemAddInAdapter.ViewToContractAdapter(item)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items)
        {
            return LockStatusResponseAddInAdapter.ContractToViewAdapter(this._contract.GetLockStatus(ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), ItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }
        
        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract GetSourceContract()
        {
            return this._contract;
        }
    }
}
