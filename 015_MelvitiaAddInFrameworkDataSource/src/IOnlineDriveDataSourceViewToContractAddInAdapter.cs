namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInAdapterAttribute()]
    public class IOnlineDriveDataSourceViewToContractAddInAdapter : System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract
    {
        
        private Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IOnlineDriveDataSource _view;
        
        public void Initialize(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation information)
        {
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProviderInitializationInformation ProviderInitializationInformation = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ProviderInitializationInformationAddInAdapter.ContractToViewAdapter(information);
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext ExecutionContext = Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext);
            this._view.Initialize(ExecutionContext, ProviderInitializationInformation);
        }
        
        public IOnlineDriveDataSourceViewToContractAddInAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IOnlineDriveDataSource view)
        {
            this._view = view;
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation GetInformation()
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceInformationAddInAdapter.ViewToContractAdapter(this._view.GetInformation());
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetChildren(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentItem, bool containerOnly)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(this._view.GetChildren(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(parentItem), containerOnly));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse GetPropertiesForItems(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] propertyDefinitionIds, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings settings)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetPropertyResponseAddInAdapter.ViewToContractAdapter(this._view.GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(items), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierArrayAddInAdapter.ContractToViewAdapter(propertyDefinitionIds), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetPropertySettingsAddInAdapter.ContractToViewAdapter(settings)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse GetItemFromData(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string data)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemDataResponseAddInAdapter.ViewToContractAdapter(this._view.GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), data));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] GetCommands(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext context, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] currentCommands)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandArrayAddInAdapter.ViewToContractAdapter(this._view.GetCommands(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandContextAddInAdapter.ContractToViewAdapter(context), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandArrayAddInAdapter.ContractToViewAdapter(currentCommands)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult ExecuteCommand(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string commandId, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext context)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ViewToContractAdapter(this._view.ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), commandId, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandContextAddInAdapter.ContractToViewAdapter(context)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract GetOrCreateFolder(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath path)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(this._view.GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FolderRelativePathAddInAdapter.ContractToViewAdapter(path)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetItemsByPaths(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] paths)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(this._view.GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ContractToViewAdapter(paths)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] itemIds)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierAndItemKeyValuePairArrayAddInAdapter.ViewToContractAdapter(this._view.GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierArrayAddInAdapter.ContractToViewAdapter(itemIds)));
        }
        
        public virtual string GetProviderPermanentId(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            return this._view.GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual string GetItemPermanentId(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
        {
            return this._view.GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(item));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DownloadResponse Download(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath filePath)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DownloadResponseAddInAdapter.ViewToContractAdapter(this._view.Download(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(item), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ContractToViewAdapter(filePath)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse Upload(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract container, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath filePath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ExistingItemInformation itemExistence, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] children, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] circularReferencesToUploadedItem, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] properties)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.UploadResponseAddInAdapter.ViewToContractAdapter(this._view.Upload(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(container), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ContractToViewAdapter(filePath), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExistingItemInformationAddInAdapter.ContractToViewAdapter(itemExistence), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ReferencedItemArrayAddInAdapter.ContractToViewAdapter(children), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ReferencedItemArrayAddInAdapter.ContractToViewAdapter(circularReferencesToUploadedItem), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(properties)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Delete(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] itemsToDelete)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ViewToContractAdapter(this._view.Delete(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(itemsToDelete)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Move(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] itemsToMove, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract targetLocation)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ViewToContractAdapter(this._view.Move(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(itemsToMove), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(targetLocation)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Rename(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract itemToRename, string newName)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ViewToContractAdapter(this._view.Rename(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(itemToRename), newName));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse GetReferences(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetReferenceResponseAddInAdapter.ViewToContractAdapter(this._view.GetReferences(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(items)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ExecuteMethod(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string method, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] parameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(this._view.ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), method, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(parameters)));
        }
        
        public virtual byte[] GetThumbnail(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, int maximumSize)
        {
            return this._view.GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(item), maximumSize);
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation GetVersionInformation(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] versionIdentityProperties)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.VersionInformationAddInAdapter.ViewToContractAdapter(this._view.GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(item), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ContractToViewAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(versionIdentityProperties)));
        }
        
        public virtual void SignOut(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            this._view.SignOut(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual void SignIn(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            this._view.SignIn(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            this._view.SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        
        public virtual void About(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            this._view.About(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual string GetInventorProjectFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath relativePathOfItem)
        {
            return this._view.GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ContractToViewAdapter(relativePathOfItem));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] path)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(this._view.GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ContractToViewAdapter(path)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults IsFileOperationAllowed(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] sourceItems, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath targetFolder, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations allowedOperations)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.AllowedFileOperationResultsAddInAdapter.ViewToContractAdapter(this._view.IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ContractToViewAdapter(sourceItems), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FolderRelativePathAddInAdapter.ContractToViewAdapter(targetFolder), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FileOperationsAddInAdapter.ContractToViewAdapter(allowedOperations)));
        }
        
        public virtual string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return this._view.GetPropertyDisplayNameFromSystemName(systemName);
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract NewFolder(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentFolder, string desiredPrefix, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] existingItemsWithPrefix)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(this._view.NewFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(parentFolder), desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ContractToViewAdapter(existingItemsWithPrefix)));
        }
        
        public virtual void Shutdown(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            this._view.Shutdown(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse TranslateItem(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, string translationType, string outputPath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] customParameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.TranslationResponseAddInAdapter.ViewToContractAdapter(this._view.TranslateItem(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(item), translationType, outputPath, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(customParameters)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings GetUploadSettings(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.UploadSettingsAddInAdapter.ViewToContractAdapter(this._view.GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), fileSizesInNextLevel));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse LockFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResponseAddInAdapter.ViewToContractAdapter(this._view.LockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(item)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse UnlockFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResponseAddInAdapter.ViewToContractAdapter(this._view.UnlockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(item)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse GetLockStatus(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusResponseAddInAdapter.ViewToContractAdapter(this._view.GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(items)));
        }
        
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IOnlineDriveDataSource GetSourceView()
        {
            return this._view;
        }
    }
}
