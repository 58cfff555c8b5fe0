namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    using System;
    using System.AddIn;
    using System.AddIn.Pipeline;
    using System.CodeDom.Compiler;
    using System.Runtime.Remoting;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
    using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract;
    using View = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource;
    
    // Disable the "this variable is not used" warning as every field would imply it.
    #pragma warning disable 0414
    // Disable the "this variable is never assigned to".
    #pragma warning disable 0649
    // Disable the "this event is never assigned to".
    #pragma warning disable 0067
    // Disable the "new keyword not required" warning. Generated code is always new.
    #pragma warning disable 0109

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IDriveDataSourceHostAdapter
    {
        internal static View ContractToViewAdapter(Contract contract)
        {
            if ((contract == null))
            {
                return null;
            }
            else if (((RemotingServices.IsObjectOutOfAppDomain(contract) == false) 
                        && (contract.GetType() == typeof(IDriveDataSourceViewToContractHostAdapter))))
            {
                return ((IDriveDataSourceViewToContractHostAdapter)(contract)).GetSourceView();
            }
            else
            {
                return new IDriveDataSourceContractToViewHostAdapter(contract);
            }
        }
        
        internal static Contract ViewToContractAdapter(View view)
        {
            if ((view == null))
            {
                return null;
            }
            else if ((view.GetType() == typeof(IDriveDataSourceContractToViewHostAdapter)))
            {
                return ((IDriveDataSourceContractToViewHostAdapter)(view)).GetSourceContract();
            }
            else
            {
                return new IDriveDataSourceViewToContractHostAdapter(view);
            }
        }
    }
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IDriveDataSourceViewToContractHostAdapter : ContractBase
                                                             , IDriveDataSourceContract
    {
        private View _view;
        
        public IDriveDataSourceViewToContractHostAdapter(View view)
        {
            _view = view;
        }
        
        public virtual DataSourceInformation GetInformation()
        {
            return DataSourceInformationHostAdapter.ViewToContractAdapter(_view.GetInformation());
        }
        
        public virtual void Initialize(ExecutionContext executionContext, ProviderInitializationInformation initializationInformation)
        {
            _view.Initialize(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ProviderInitializationInformationHostAdapter.ContractToViewAdapter(initializationInformation));
        }
        
        public virtual ItemContract[] GetChildren(ExecutionContext executionContext, ItemContract parentItem, bool containerOnly)
        {
            return ItemArrayHostAdapter.ViewToContractAdapter(_view.GetChildren(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(parentItem), containerOnly));
        }
        
        public virtual GetPropertyResponse GetPropertiesForItems(ExecutionContext executionContext, ItemContract[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings)
        {
            return GetPropertyResponseHostAdapter.ViewToContractAdapter(_view.GetPropertiesForItems(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items), IdentifierArrayHostAdapter.ContractToViewAdapter(propertyDefinitionIds), GetPropertySettingsHostAdapter.ContractToViewAdapter(settings)));
        }
        
        public virtual ItemDataResponse GetItemFromData(ExecutionContext executionContext, string data)
        {
            return ItemDataResponseHostAdapter.ViewToContractAdapter(_view.GetItemFromData(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), data));
        }
        
        public virtual Command[] GetCommands(ExecutionContext executionContext, CommandContext context, Command[] currentCommands)
        {
            return CommandArrayHostAdapter.ViewToContractAdapter(_view.GetCommands(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), CommandContextHostAdapter.ContractToViewAdapter(context), CommandArrayHostAdapter.ContractToViewAdapter(currentCommands)));
        }
        
        public virtual CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext context)
        {
            return CommandResultHostAdapter.ViewToContractAdapter(_view.ExecuteCommand(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), commandId, CommandContextHostAdapter.ContractToViewAdapter(context)));
        }
        
        public virtual ItemContract GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path)
        {
            return ItemHostAdapter.ViewToContractAdapter(_view.GetOrCreateFolder(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), FolderRelativePathHostAdapter.ContractToViewAdapter(path)));
        }
        
        public virtual ItemContract[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths)
        {
            return ItemArrayHostAdapter.ViewToContractAdapter(_view.GetItemsByPaths(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(paths)));
        }
        
        public virtual IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(ExecutionContext executionContext, Identifier[] itemIds)
        {
            return IdentifierAndItemKeyValuePairArrayHostAdapter.ViewToContractAdapter(_view.GetItemsByPermanentIds(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), IdentifierArrayHostAdapter.ContractToViewAdapter(itemIds)));
        }
        
        public virtual string GetProviderPermanentId(ExecutionContext executionContext)
        {
            return _view.GetProviderPermanentId(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual string GetItemPermanentId(ExecutionContext executionContext, ItemContract item)
        {
            return _view.GetItemPermanentId(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item));
        }
        
        public virtual DownloadResponse Download(ExecutionContext executionContext, ItemContract item, FilePath filePath)
        {
            return DownloadResponseHostAdapter.ViewToContractAdapter(_view.Download(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), FilePathHostAdapter.ContractToViewAdapter(filePath)));
        }
        
        public virtual UploadResponse Upload(ExecutionContext executionContext, ItemContract container, FilePath filePath, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
        {
            return UploadResponseHostAdapter.ViewToContractAdapter(_view.Upload(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(container), FilePathHostAdapter.ContractToViewAdapter(filePath), ExistingItemInformationHostAdapter.ContractToViewAdapter(itemExistence), ReferencedItemArrayHostAdapter.ContractToViewAdapter(children), ReferencedItemArrayHostAdapter.ContractToViewAdapter(circularReferencesToUploadedItem), KeyValuePairArrayHostAdapter.ContractToViewAdapter(properties)));
        }
        
        public virtual CommandResult Delete(ExecutionContext executionContext, ItemContract[] itemsToDelete)
        {
            return CommandResultHostAdapter.ViewToContractAdapter(_view.Delete(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(itemsToDelete)));
        }
        
        public virtual CommandResult Move(ExecutionContext executionContext, ItemContract[] itemsToMove, ItemContract targetLocation)
        {
            return CommandResultHostAdapter.ViewToContractAdapter(_view.Move(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(itemsToMove), ItemHostAdapter.ContractToViewAdapter(targetLocation)));
        }
        
        public virtual CommandResult Rename(ExecutionContext executionContext, ItemContract itemToRename, string newName)
        {
            return CommandResultHostAdapter.ViewToContractAdapter(_view.Rename(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(itemToRename), newName));
        }
        
        public virtual GetReferenceResponse GetReferences(ExecutionContext executionContext, ItemContract[] items)
        {
            return GetReferenceResponseHostAdapter.ViewToContractAdapter(_view.GetReferences(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items)));
        }
        
        public virtual KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters)
        {
            return KeyValuePairArrayHostAdapter.ViewToContractAdapter(_view.ExecuteMethod(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), method, KeyValuePairArrayHostAdapter.ContractToViewAdapter(parameters)));
        }
        
        public virtual byte[] GetThumbnail(ExecutionContext executionContext, ItemContract item, int maximumSize)
        {
            return _view.GetThumbnail(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), maximumSize);
        }
        
        public virtual VersionInformation GetVersionInformation(ExecutionContext executionContext, ItemContract item, FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, KeyValuePair[] versionIdentityProperties)
        {
            return VersionInformationHostAdapter.ViewToContractAdapter(_view.GetVersionInformation(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), FilePathHostAdapter.ContractToViewAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayHostAdapter.ContractToViewAdapter(versionIdentityProperties)));
        }
        
        public virtual void SignOut(ExecutionContext executionContext)
        {
            _view.SignOut(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual void SignIn(ExecutionContext executionContext)
        {
            _view.SignIn(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            _view.SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        
        public virtual void About(ExecutionContext executionContext)
        {
            _view.About(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual string GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem)
        {
            return _view.GetInventorProjectFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathHostAdapter.ContractToViewAdapter(relativePathOfItem));
        }
        
        public virtual KeyValuePair[] GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, RelativePath[] path)
        {
            return KeyValuePairArrayHostAdapter.ViewToContractAdapter(_view.GetOverridePathPrefixForRelatedData(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(path)));
        }
        
        public virtual AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, RelativePath[] sourceItems, FolderRelativePath targetFolder, FileOperations allowedOperations)
        {
            return AllowedFileOperationResultsHostAdapter.ViewToContractAdapter(_view.IsFileOperationAllowed(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(sourceItems), FolderRelativePathHostAdapter.ContractToViewAdapter(targetFolder), FileOperationsHostAdapter.ContractToViewAdapter(allowedOperations)));
        }
        
        public virtual string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return _view.GetPropertyDisplayNameFromSystemName(systemName);
        }
        
        public virtual ItemContract NewFolder(ExecutionContext executionContext, ItemContract parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix)
        {
            return ItemHostAdapter.ViewToContractAdapter(_view.NewFolder(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(parentFolder), desiredPrefix, RelativePathArrayHostAdapter.ContractToViewAdapter(existingItemsWithPrefix)));
        }
        
        public virtual void Shutdown(ExecutionContext executionContext)
        {
            _view.Shutdown(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        
        public virtual TranslationResponse TranslateItem(ExecutionContext executionContext, ItemContract item, string translationType, string outputPath, KeyValuePair[] customParameters)
        {
            return TranslationResponseHostAdapter.ViewToContractAdapter(_view.TranslateItem(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), translationType, outputPath, KeyValuePairArrayHostAdapter.ContractToViewAdapter(customParameters)));
        }
        
        public virtual UploadSettings GetUploadSettings(ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return UploadSettingsHostAdapter.ViewToContractAdapter(_view.GetUploadSettings(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), fileSizesInNextLevel));
        }
        
        public virtual LockResponse LockFile(ExecutionContext executionContext, ItemContract item)
        {
            return LockResponseHostAdapter.ViewToContractAdapter(_view.LockFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item)));
        }
        
        public virtual LockResponse UnlockFile(ExecutionContext executionContext, ItemContract item)
        {
            return LockResponseHostAdapter.ViewToContractAdapter(_view.UnlockFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item)));
        }
        
        public virtual LockStatusResponse GetLockStatus(ExecutionContext executionContext, ItemContract[] items)
        {
            return LockStatusResponseHostAdapter.ViewToContractAdapter(_view.GetLockStatus(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items)));
        }
        
        internal View GetSourceView()
        {
            return _view;
        }
    }
}
