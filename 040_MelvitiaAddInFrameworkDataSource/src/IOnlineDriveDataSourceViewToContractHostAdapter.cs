namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using IOnlineDriveDataSource = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IOnlineDriveDataSource;
    using IDriveDataSource = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using System;
    using System.CodeDom.Compiler;


    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IOnlineDriveDataSourceViewToContractHostAdapter : System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract
    {
        private IOnlineDriveDataSource _view;
        
        public IOnlineDriveDataSourceViewToContractHostAdapter(IOnlineDriveDataSource view)
        {
            this._view = view;
        }
        
        public virtual DataSourceInformation GetInformation()
        {
            return DataSourceInformationHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetInformation());
        }
        
        public virtual void Initialize(ExecutionContext executionContext, ProviderInitializationInformation initializationInformation)
        {
            ((IDriveDataSource)(this._view)).Initialize(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ProviderInitializationInformationHostAdapter.ContractToViewAdapter(initializationInformation));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetChildren(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentItem, bool containerOnly)
        {
            return ItemArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetChildren(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(parentItem), containerOnly));
        }
        
        public virtual GetPropertyResponse GetPropertiesForItems(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings)
        {
            return GetPropertyResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetPropertiesForItems(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items), IdentifierArrayHostAdapter.ContractToViewAdapter(propertyDefinitionIds), GetPropertySettingsHostAdapter.ContractToViewAdapter(settings)));
        }
        
        public virtual ItemDataResponse GetItemFromData(ExecutionContext executionContext, string data)
        {
            return ItemDataResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetItemFromData(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), data));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] GetCommands(ExecutionContext executionContext, CommandContext context, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] currentCommands)
        {
            return CommandArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetCommands(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), CommandContextHostAdapter.ContractToViewAdapter(context), CommandArrayHostAdapter.ContractToViewAdapter(currentCommands)));
        }
        
        public virtual CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext context)
        {
            return CommandResultHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).ExecuteCommand(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), commandId, CommandContextHostAdapter.ContractToViewAdapter(context)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path)
        {
            return ItemHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetOrCreateFolder(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), FolderRelativePathHostAdapter.ContractToViewAdapter(path)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths)
        {
            return ItemArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetItemsByPaths(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(paths)));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(ExecutionContext executionContext, Identifier[] itemIds)
        {
            return IdentifierAndItemKeyValuePairArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetItemsByPermanentIds(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), IdentifierArrayHostAdapter.ContractToViewAdapter(itemIds)));
        }
        
        public virtual string GetProviderPermanentId(ExecutionContext executionContext)
        {
            return ((IDriveDataSource)(this._view)).GetProviderPermanentId(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual string GetItemPermanentId(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
        {
            return ((IDriveDataSource)(this._view)).GetItemPermanentId(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item));
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DownloadResponse Download(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, FilePath filePath)
        {
            return DownloadResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).Download(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), FilePathHostAdapter.ContractToViewAdapter(filePath)));
        }
        
        public virtual UploadResponse Upload(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract container, FilePath filePath, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
        {
            return UploadResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).Upload(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(container), FilePathHostAdapter.ContractToViewAdapter(filePath), ExistingItemInformationHostAdapter.ContractToViewAdapter(itemExistence), ReferencedItemArrayHostAdapter.ContractToViewAdapter(children), ReferencedItemArrayHostAdapter.ContractToViewAdapter(circularReferencesToUploadedItem), KeyValuePairArrayHostAdapter.ContractToViewAdapter(properties)));
        }
        
        public virtual CommandResult Delete(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] itemsToDelete)
        {
            return CommandResultHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).Delete(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(itemsToDelete)));
        }
        
        public virtual CommandResult Move(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] itemsToMove, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract targetLocation)
        {
            return CommandResultHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).Move(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(itemsToMove), ItemHostAdapter.ContractToViewAdapter(targetLocation)));
        }
        
        public virtual CommandResult Rename(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract itemToRename, string newName)
        {
            return CommandResultHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).Rename(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(itemToRename), newName));
        }
        
        public virtual GetReferenceResponse GetReferences(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
        {
            return GetReferenceResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetReferences(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items)));
        }
        
        public virtual KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters)
        {
            return KeyValuePairArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).ExecuteMethod(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), method, KeyValuePairArrayHostAdapter.ContractToViewAdapter(parameters)));
        }
        
        public virtual byte[] GetThumbnail(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, int maximumSize)
        {
            return ((IDriveDataSource)(this._view)).GetThumbnail(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), maximumSize);
        }
        
        public virtual VersionInformation GetVersionInformation(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, KeyValuePair[] versionIdentityProperties)
        {
            return VersionInformationHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetVersionInformation(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), FilePathHostAdapter.ContractToViewAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayHostAdapter.ContractToViewAdapter(versionIdentityProperties)));
        }
        
        public virtual void SignOut(ExecutionContext executionContext)
        {
            ((IDriveDataSource)(this._view)).SignOut(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual void SignIn(ExecutionContext executionContext)
        {
            ((IDriveDataSource)(this._view)).SignIn(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            ((IDriveDataSource)(this._view)).SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        
        public virtual void About(ExecutionContext executionContext)
        {
            ((IDriveDataSource)(this._view)).About(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual string GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem)
        {
            return ((IDriveDataSource)(this._view)).GetInventorProjectFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathHostAdapter.ContractToViewAdapter(relativePathOfItem));
        }
        
        public virtual KeyValuePair[] GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, RelativePath[] path)
        {
            return KeyValuePairArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetOverridePathPrefixForRelatedData(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(path)));
        }
        
        public virtual AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, RelativePath[] sourceItems, FolderRelativePath targetFolder, FileOperations allowedOperations)
        {
            return AllowedFileOperationResultsHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).IsFileOperationAllowed(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(sourceItems), FolderRelativePathHostAdapter.ContractToViewAdapter(targetFolder), FileOperationsHostAdapter.ContractToViewAdapter(allowedOperations)));
        }
        
        public virtual string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return ((IDriveDataSource)(this._view)).GetPropertyDisplayNameFromSystemName(systemName);
        }
        
        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract NewFolder(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix)
        {
            return ItemHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).NewFolder(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(parentFolder), desiredPrefix, RelativePathArrayHostAdapter.ContractToViewAdapter(existingItemsWithPrefix)));
        }
        
        public virtual void Shutdown(ExecutionContext executionContext)
        {
            ((IDriveDataSource)(this._view)).Shutdown(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual TranslationResponse TranslateItem(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, string translationType, string outputPath, KeyValuePair[] customParameters)
        {
            return TranslationResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).TranslateItem(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), translationType, outputPath, KeyValuePairArrayHostAdapter.ContractToViewAdapter(customParameters)));
        }
        
        public virtual UploadSettings GetUploadSettings(ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return UploadSettingsHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetUploadSettings(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), fileSizesInNextLevel));
        }
        
        public virtual LockResponse LockFile(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
        {
            return LockResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).LockFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item)));
        }
        
        public virtual LockResponse UnlockFile(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
        {
            return LockResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).UnlockFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item)));
        }
        
        public virtual LockStatusResponse GetLockStatus(ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
        {
            return LockStatusResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)(this._view)).GetLockStatus(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items)));
        }
        
        internal IOnlineDriveDataSource GetSourceView()
        {
            return this._view;
        }
    }
}
