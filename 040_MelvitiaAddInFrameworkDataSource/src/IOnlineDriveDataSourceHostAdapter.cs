using System;
using System.AddIn.Pipeline;
using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [HostAdapterAttribute()]
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IOnlineDriveDataSourceContractToViewHostAdapter : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IOnlineDriveDataSource, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource
    {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract _contract;
        
        private ContractHandle _handle;
        
        public IOnlineDriveDataSourceContractToViewHostAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract contract)
        {
            this._contract = contract;
            this._handle = new ContractHandle(contract);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DataSourceInformation GetInformation()
        {
            return DataSourceInformationHostAdapter.ContractToViewAdapter(_contract.GetInformation());
        }
        
        public void Initialize(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProviderInitializationInformation initializationInformation)
        {
            _contract.Initialize(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ProviderInitializationInformationHostAdapter.ViewToContractAdapter(initializationInformation));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] GetChildren(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item parentItem, bool containerOnly)
        {
            return ItemArrayHostAdapter.ContractToViewAdapter(_contract.GetChildren(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(parentItem), containerOnly));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] items, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Identifier[] propertyDefinitionIds, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings settings)
        {
            return GetPropertyResponseHostAdapter.ContractToViewAdapter(_contract.GetPropertiesForItems(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items), IdentifierArrayHostAdapter.ViewToContractAdapter(propertyDefinitionIds), GetPropertySettingsHostAdapter.ViewToContractAdapter(settings)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, string data)
        {
            return ItemDataResponseHostAdapter.ContractToViewAdapter(_contract.GetItemFromData(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), data));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Command[] GetCommands(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandContext context, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Command[] currentCommands)
        {
            return CommandArrayHostAdapter.ContractToViewAdapter(_contract.GetCommands(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), CommandContextHostAdapter.ViewToContractAdapter(context), CommandArrayHostAdapter.ViewToContractAdapter(currentCommands)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, string commandId, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandContext context)
        {
            return CommandResultHostAdapter.ContractToViewAdapter(_contract.ExecuteCommand(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), commandId, CommandContextHostAdapter.ViewToContractAdapter(context)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath path)
        {
            return ItemHostAdapter.ContractToViewAdapter(_contract.GetOrCreateFolder(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), FolderRelativePathHostAdapter.ViewToContractAdapter(path)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] paths)
        {
            return ItemArrayHostAdapter.ContractToViewAdapter(_contract.GetItemsByPaths(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(paths)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Identifier[] itemIds)
        {
            return IdentifierAndItemKeyValuePairArrayHostAdapter.ContractToViewAdapter(_contract.GetItemsByPermanentIds(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), IdentifierArrayHostAdapter.ViewToContractAdapter(itemIds)));
        }
        
        public string GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            return _contract.GetProviderPermanentId(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item)
        {
            return _contract.GetItemPermanentId(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DownloadResponse Download(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath filePath)
        {
            return DownloadResponseHostAdapter.ContractToViewAdapter(_contract.Download(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), FilePathHostAdapter.ViewToContractAdapter(filePath)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadResponse Upload(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item container, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath filePath, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExistingItemInformation itemExistence, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem[] children, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem[] circularReferencesToUploadedItem, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] properties)
        {
            return UploadResponseHostAdapter.ContractToViewAdapter(_contract.Upload(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(container), FilePathHostAdapter.ViewToContractAdapter(filePath), ExistingItemInformationHostAdapter.ViewToContractAdapter(itemExistence), ReferencedItemArrayHostAdapter.ViewToContractAdapter(children), ReferencedItemArrayHostAdapter.ViewToContractAdapter(circularReferencesToUploadedItem), KeyValuePairArrayHostAdapter.ViewToContractAdapter(properties)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult Delete(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] itemsToDelete)
        {
            return CommandResultHostAdapter.ContractToViewAdapter(_contract.Delete(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(itemsToDelete)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult Move(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] itemsToMove, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item targetLocation)
        {
            return CommandResultHostAdapter.ContractToViewAdapter(_contract.Move(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(itemsToMove), ItemHostAdapter.ViewToContractAdapter(targetLocation)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult Rename(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item itemToRename, string newName)
        {
            return CommandResultHostAdapter.ContractToViewAdapter(_contract.Rename(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(itemToRename), newName));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse GetReferences(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] items)
        {
            return GetReferenceResponseHostAdapter.ContractToViewAdapter(_contract.GetReferences(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, string method, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] parameters)
        {
            return KeyValuePairArrayHostAdapter.ContractToViewAdapter(_contract.ExecuteMethod(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), method, KeyValuePairArrayHostAdapter.ViewToContractAdapter(parameters)));
        }
        
        public byte[] GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, int maximumSize)
        {
            return _contract.GetThumbnail(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), maximumSize);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.VersionInformation GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] versionIdentityProperties)
        {
            return VersionInformationHostAdapter.ContractToViewAdapter(_contract.GetVersionInformation(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), FilePathHostAdapter.ViewToContractAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayHostAdapter.ViewToContractAdapter(versionIdentityProperties)));
        }
        
        public void SignOut(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            _contract.SignOut(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SignIn(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            _contract.SignIn(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            _contract.SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        
        public void About(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            _contract.About(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath relativePathOfItem)
        {
            return _contract.GetInventorProjectFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathHostAdapter.ViewToContractAdapter(relativePathOfItem));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] path)
        {
            return KeyValuePairArrayHostAdapter.ContractToViewAdapter(_contract.GetOverridePathPrefixForRelatedData(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(path)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.AllowedFileOperationResults IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] sourceItems, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath targetFolder, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations allowedOperations)
        {
            return AllowedFileOperationResultsHostAdapter.ContractToViewAdapter(_contract.IsFileOperationAllowed(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(sourceItems), FolderRelativePathHostAdapter.ViewToContractAdapter(targetFolder), FileOperationsHostAdapter.ViewToContractAdapter(allowedOperations)));
        }
        
        public string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return _contract.GetPropertyDisplayNameFromSystemName(systemName);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item NewFolder(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item parentFolder, string desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] existingItemsWithPrefix)
        {
            return ItemHostAdapter.ContractToViewAdapter(_contract.NewFolder(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(parentFolder), desiredPrefix, RelativePathArrayHostAdapter.ViewToContractAdapter(existingItemsWithPrefix)));
        }
        
        public void Shutdown(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            _contract.Shutdown(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TranslationResponse TranslateItem(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, string translationType, string outputPath, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] customParameters)
        {
            return TranslationResponseHostAdapter.ContractToViewAdapter(_contract.TranslateItem(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), translationType, outputPath, KeyValuePairArrayHostAdapter.ViewToContractAdapter(customParameters)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return UploadSettingsHostAdapter.ContractToViewAdapter(_contract.GetUploadSettings(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), fileSizesInNextLevel));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse LockFile(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item)
        {
            return LockResponseHostAdapter.ContractToViewAdapter(_contract.LockFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse UnlockFile(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item)
        {
            return LockResponseHostAdapter.ContractToViewAdapter(_contract.UnlockFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] items)
        {
            return LockStatusResponseHostAdapter.ContractToViewAdapter(_contract.GetLockStatus(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items)));
        }
        
        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract GetSourceContract()
        {
            return _contract;
        }
    }
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IOnlineDriveDataSourceHostAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IOnlineDriveDataSource ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(IOnlineDriveDataSourceViewToContractHostAdapter))))
            {
                return ((IOnlineDriveDataSourceViewToContractHostAdapter)(contract)).GetSourceView();
            }
            return new IOnlineDriveDataSourceContractToViewHostAdapter(contract);
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IOnlineDriveDataSourceContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IOnlineDriveDataSource view)
        {
            if ((view == null))
            {
                return null;
            }
            if (view.GetType().Equals(typeof(IOnlineDriveDataSourceContractToViewHostAdapter)))
            {
                return ((IOnlineDriveDataSourceContractToViewHostAdapter)(view)).GetSourceContract();
            }
            return new IOnlineDriveDataSourceViewToContractHostAdapter(view);
        }
    }
}
