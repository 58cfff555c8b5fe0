using Melvitia;
using Melvitia.AddInFramework;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider;
using System;
using System.AddIn.Pipeline;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IDriveDataSource = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource;
using IOfflineDriveDataSource = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IOfflineDriveDataSource;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IOfflineDriveDataSourceViewToContractHostAdapter : ContractBase,

        IOfflineDriveDataSourceContract,

        IDriveDataSourceContract
    {
        private IOfflineDriveDataSource _view;
        public IOfflineDriveDataSourceViewToContractHostAdapter(IOfflineDriveDataSource view)
        {
            this._view = view;
        }
        public virtual void InitializeOfflineMode(DateTime oldestFileAllowed, string workspaceLocation)
        {
            _view.InitializeOfflineMode(oldestFileAllowed, workspaceLocation);
        }
        public virtual OfflineComputedChanges ComputeChangesWhileOffline(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext context)
        {
            return OfflineComputedChangesHostAdapter.ViewToContractAdapter(_view.ComputeChangesWhileOffline(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(context)));
        }

        public virtual DataSourceInformation GetInformation()
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DataSourceInformationHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetInformation());
        }

        public virtual void Initialize(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ProviderInitializationInformation initializationInformation)
        {
            ((IDriveDataSource)_view).Initialize(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ProviderInitializationInformationHostAdapter.ContractToViewAdapter(initializationInformation));
        }
        public virtual ItemContract[] GetChildren(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract parentItem, bool containerOnly)
        {
            return ItemArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetChildren(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(parentItem), containerOnly));
        }
        public virtual GetPropertyResponse GetPropertiesForItems(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetPropertyResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(items), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierArrayHostAdapter.ContractToViewAdapter(propertyDefinitionIds), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetPropertySettingsHostAdapter.ContractToViewAdapter(settings)));
        }
        public virtual ItemDataResponse GetItemFromData(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string data)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemDataResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), data));
        }
        public virtual Command[] GetCommands(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, CommandContext context, Command[] currentCommands)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetCommands(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandContextHostAdapter.ContractToViewAdapter(context), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandArrayHostAdapter.ContractToViewAdapter(currentCommands)));
        }
        public virtual CommandResult ExecuteCommand(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string commandId, CommandContext context)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandResultHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), commandId, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandContextHostAdapter.ContractToViewAdapter(context)));
        }
        public virtual ItemContract GetOrCreateFolder(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, FolderRelativePath path)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderRelativePathHostAdapter.ContractToViewAdapter(path)));
        }
        public virtual ItemContract[] GetItemsByPaths(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, RelativePath[] paths)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ContractToViewAdapter(paths)));
        }
        public virtual IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Identifier[] itemIds)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierAndItemKeyValuePairArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierArrayHostAdapter.ContractToViewAdapter(itemIds)));
        }
        public virtual string GetProviderPermanentId(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            return ((IDriveDataSource)_view).GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        public virtual string GetItemPermanentId(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item)
        {
            return ((IDriveDataSource)_view).GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(item));
        }
        public virtual DownloadResponse Download(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item, FilePath filePath)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DownloadResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Download(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(item), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ContractToViewAdapter(filePath)));
        }
        public virtual UploadResponse Upload(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract container, FilePath filePath, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.UploadResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Upload(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(container), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ContractToViewAdapter(filePath), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExistingItemInformationHostAdapter.ContractToViewAdapter(itemExistence), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ReferencedItemArrayHostAdapter.ContractToViewAdapter(children), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ReferencedItemArrayHostAdapter.ContractToViewAdapter(circularReferencesToUploadedItem), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(properties)));
        }
        public virtual CommandResult Delete(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract[] itemsToDelete)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandResultHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Delete(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(itemsToDelete)));
        }
        public virtual CommandResult Move(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract[] itemsToMove, ItemContract targetLocation)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandResultHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Move(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(itemsToMove), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(targetLocation)));
        }
        public virtual CommandResult Rename(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract itemToRename, string newName)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandResultHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Rename(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(itemToRename), newName));
        }
        public virtual GetReferenceResponse GetReferences(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract[] items)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetReferenceResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetReferences(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(items)));
        }

        public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ExecuteMethod(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string method, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] parameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), method, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(parameters)));
        }
        public virtual byte[] GetThumbnail(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item, int maximumSize)
        {
            return ((IDriveDataSource)_view).GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(item), maximumSize);
        }
        public virtual VersionInformation GetVersionInformation(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] versionIdentityProperties)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.VersionInformationHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(item), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ContractToViewAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(versionIdentityProperties)));
        }
        public virtual void SignOut(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            ((IDriveDataSource)_view).SignOut(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        public virtual void SignIn(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            ((IDriveDataSource)_view).SignIn(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        public virtual void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            ((IDriveDataSource)_view).SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        public virtual void About(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            ((IDriveDataSource)_view).About(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        public virtual string GetInventorProjectFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, RelativePath relativePathOfItem)
        {
            return ((IDriveDataSource)_view).GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ContractToViewAdapter(relativePathOfItem));
        }
        public virtual KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, RelativePath[] path)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ContractToViewAdapter(path)));
        }
        public virtual AllowedFileOperationResults IsFileOperationAllowed(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, RelativePath[] sourceItems, FolderRelativePath targetFolder, FileOperations allowedOperations)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.AllowedFileOperationResultsHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ContractToViewAdapter(sourceItems), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderRelativePathHostAdapter.ContractToViewAdapter(targetFolder), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FileOperationsHostAdapter.ContractToViewAdapter(allowedOperations)));
        }
        public virtual string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return ((IDriveDataSource)_view).GetPropertyDisplayNameFromSystemName(systemName);
        }
        public virtual ItemContract NewFolder(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).NewFolder(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(parentFolder), desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ContractToViewAdapter(existingItemsWithPrefix)));
        }
        public virtual void Shutdown(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
        {
            ((IDriveDataSource)_view).Shutdown(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
        }
        public virtual TranslationResponse TranslateItem(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item, string translationType, string outputPath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] customParameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.TranslationResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).TranslateItem(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(item), translationType, outputPath, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(customParameters)));
        }
        public virtual UploadSettings GetUploadSettings(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.UploadSettingsHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), fileSizesInNextLevel));
        }
        public virtual LockResponse LockFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).LockFile(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(item)));
        }
        public virtual LockResponse UnlockFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).UnlockFile(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(item)));
        }
        public virtual LockStatusResponse GetLockStatus(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract[] items)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStatusResponseHostAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(items)));
        }

        internal IOfflineDriveDataSource GetSourceView()
        {
            return _view;
        }
    }
}
