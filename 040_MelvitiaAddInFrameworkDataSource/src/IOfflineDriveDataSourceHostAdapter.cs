using System;
using System.CodeDom.Compiler;
using System.Runtime.Remoting;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider;
using ExistingItemInformation = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExistingItemInformation;
using ReferencedItem = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem;
using UploadResponse = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadResponse;
using CommandResult = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult;
using GetReferenceResponse = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse;
using VersionInformation = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.VersionInformation;
using AllowedFileOperationResults = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.AllowedFileOperationResults;
using FileOperations = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations;
using TranslationResponse = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TranslationResponse;
using UploadSettings = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings;
using LockResponse = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse;
using LockStatusResponse = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse;
using OfflineComputedChanges = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.OfflineComputedChanges;
using DataSourceInformation = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DataSourceInformation;
using ProviderInitializationInformation = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProviderInitializationInformation;
using GetPropertySettings = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings;
using GetPropertyResponse = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse;
using ItemDataResponse = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse;
using Command = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Command;
using CommandContext = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandContext;
using IdentifierAndItemKeyValuePair = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IdentifierAndItemKeyValuePair;
using DownloadResponse = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DownloadResponse;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.AddIn.Pipeline.HostAdapter]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IOfflineDriveDataSourceContractToViewHostAdapter : IOfflineDriveDataSource, IDriveDataSource
    {
        private IOfflineDriveDataSourceContract _contract;

        private System.AddIn.Pipeline.ContractHandle _handle;

        static IOfflineDriveDataSourceContractToViewHostAdapter()
        {
        }

        public IOfflineDriveDataSourceContractToViewHostAdapter(IOfflineDriveDataSourceContract contract)
        {
            this._contract = contract;
            this._handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }

        public void InitializeOfflineMode(DateTime oldestFileAllowed, string workspaceLocation)
        {
            this._contract.InitializeOfflineMode(oldestFileAllowed, workspaceLocation);
        }

        public OfflineComputedChanges ComputeChangesWhileOffline(ExecutionContext context)
        {
            return OfflineComputedChangesHostAdapter.ContractToViewAdapter(this._contract.ComputeChangesWhileOffline(ExecutionContextHostAdapter.ViewToContractAdapter(context)));
        }

        public DataSourceInformation GetInformation()
        {
            return DataSourceInformationHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetInformation());
        }

        public void Initialize(ExecutionContext executionContext, ProviderInitializationInformation initializationInformation)
        {
            ((IDriveDataSourceContract)this._contract).Initialize(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ProviderInitializationInformationHostAdapter.ViewToContractAdapter(initializationInformation));
        }

        public Item[] GetChildren(ExecutionContext executionContext, Item parentItem, bool containerOnly)
        {
            return ItemArrayHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetChildren(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(parentItem), containerOnly));
        }

        public GetPropertyResponse GetPropertiesForItems(ExecutionContext executionContext, Item[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings)
        {
            return GetPropertyResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetPropertiesForItems(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items), IdentifierArrayHostAdapter.ViewToContractAdapter(propertyDefinitionIds), GetPropertySettingsHostAdapter.ViewToContractAdapter(settings)));
        }

        public ItemDataResponse GetItemFromData(ExecutionContext executionContext, string data)
        {
            return ItemDataResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetItemFromData(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), data));
        }

        public Command[] GetCommands(ExecutionContext executionContext, CommandContext context, Command[] currentCommands)
        {
            return CommandArrayHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetCommands(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), CommandContextHostAdapter.ViewToContractAdapter(context), CommandArrayHostAdapter.ViewToContractAdapter(currentCommands)));
        }

        public CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext context)
        {
            return CommandResultHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).ExecuteCommand(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), commandId, CommandContextHostAdapter.ViewToContractAdapter(context)));
        }

        public Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path)
        {
            return ItemHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetOrCreateFolder(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), FolderRelativePathHostAdapter.ViewToContractAdapter(path)));
        }

        public Item[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths)
        {
            return ItemArrayHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetItemsByPaths(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(paths)));
        }

        public IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(ExecutionContext executionContext, Identifier[] itemIds)
        {
            return IdentifierAndItemKeyValuePairArrayHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetItemsByPermanentIds(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), IdentifierArrayHostAdapter.ViewToContractAdapter(itemIds)));
        }

        public string GetProviderPermanentId(ExecutionContext executionContext)
        {
            return ((IDriveDataSourceContract)this._contract).GetProviderPermanentId(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public string GetItemPermanentId(ExecutionContext executionContext, Item item)
        {
            return ((IDriveDataSourceContract)this._contract).GetItemPermanentId(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item));
        }

        public DownloadResponse Download(ExecutionContext executionContext, Item item, FilePath filePath)
        {
            return DownloadResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).Download(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), FilePathHostAdapter.ViewToContractAdapter(filePath)));
        }

        public UploadResponse Upload(ExecutionContext executionContext, Item container, FilePath filePath, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
        {
            return UploadResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).Upload(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(container), FilePathHostAdapter.ViewToContractAdapter(filePath), ExistingItemInformationHostAdapter.ViewToContractAdapter(itemExistence), ReferencedItemArrayHostAdapter.ViewToContractAdapter(children), ReferencedItemArrayHostAdapter.ViewToContractAdapter(circularReferencesToUploadedItem), KeyValuePairArrayHostAdapter.ViewToContractAdapter(properties)));
        }

        public CommandResult Delete(ExecutionContext executionContext, Item[] itemsToDelete)
        {
            return CommandResultHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).Delete(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(itemsToDelete)));
        }

        public CommandResult Move(ExecutionContext executionContext, Item[] itemsToMove, Item targetLocation)
        {
            return CommandResultHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).Move(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(itemsToMove), ItemHostAdapter.ViewToContractAdapter(targetLocation)));
        }

        public CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName)
        {
            return CommandResultHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).Rename(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(itemToRename), newName));
        }

        public GetReferenceResponse GetReferences(ExecutionContext executionContext, Item[] items)
        {
            return GetReferenceResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetReferences(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items)));
        }

        public KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters)
        {
            return KeyValuePairArrayHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).ExecuteMethod(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), method, KeyValuePairArrayHostAdapter.ViewToContractAdapter(parameters)));
        }

        public byte[] GetThumbnail(ExecutionContext executionContext, Item item, int maximumSize)
        {
            return ((IDriveDataSourceContract)this._contract).GetThumbnail(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), maximumSize);
        }

        public VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] versionIdentityProperties)
        {
            return VersionInformationHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetVersionInformation(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), FilePathHostAdapter.ViewToContractAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayHostAdapter.ViewToContractAdapter(versionIdentityProperties)));
        }

        public void SignOut(ExecutionContext executionContext)
        {
            ((IDriveDataSourceContract)this._contract).SignOut(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public void SignIn(ExecutionContext executionContext)
        {
            ((IDriveDataSourceContract)this._contract).SignIn(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            ((IDriveDataSourceContract)this._contract).SingleSignOnLoginStatusChanged(isLoggedIn);
        }

        public void About(ExecutionContext executionContext)
        {
            ((IDriveDataSourceContract)this._contract).About(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public string GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem)
        {
            return ((IDriveDataSourceContract)this._contract).GetInventorProjectFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathHostAdapter.ViewToContractAdapter(relativePathOfItem));
        }

        public KeyValuePair[] GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, RelativePath[] path)
        {
            return KeyValuePairArrayHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetOverridePathPrefixForRelatedData(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(path)));
        }

        public AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, RelativePath[] sourceItems, FolderRelativePath targetFolder, FileOperations allowedOperations)
        {
            return AllowedFileOperationResultsHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).IsFileOperationAllowed(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(sourceItems), FolderRelativePathHostAdapter.ViewToContractAdapter(targetFolder), FileOperationsHostAdapter.ViewToContractAdapter(allowedOperations)));
        }

        public string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return ((IDriveDataSourceContract)this._contract).GetPropertyDisplayNameFromSystemName(systemName);
        }

        public Item NewFolder(ExecutionContext executionContext, Item parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix)
        {
            return ItemHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).NewFolder(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(parentFolder), desiredPrefix, RelativePathArrayHostAdapter.ViewToContractAdapter(existingItemsWithPrefix)));
        }

        public void Shutdown(ExecutionContext executionContext)
        {
            ((IDriveDataSourceContract)this._contract).Shutdown(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, KeyValuePair[] customParameters)
        {
            return TranslationResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).TranslateItem(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), translationType, outputPath, KeyValuePairArrayHostAdapter.ViewToContractAdapter(customParameters)));
        }

        public UploadSettings GetUploadSettings(ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return UploadSettingsHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetUploadSettings(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), fileSizesInNextLevel));
        }

        public LockResponse LockFile(ExecutionContext executionContext, Item item)
        {
            return LockResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).LockFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item)));
        }

        public LockResponse UnlockFile(ExecutionContext executionContext, Item item)
        {
            return LockResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).UnlockFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item)));
        }

        public LockStatusResponse GetLockStatus(ExecutionContext executionContext, Item[] items)
        {
            return LockStatusResponseHostAdapter.ContractToViewAdapter(((IDriveDataSourceContract)this._contract).GetLockStatus(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items)));
        }

        internal IOfflineDriveDataSourceContract GetSourceContract()
        {
            return this._contract;
        }
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IOfflineDriveDataSourceHostAdapter
    {
        internal static IOfflineDriveDataSource ContractToViewAdapter(IOfflineDriveDataSourceContract contract)
        {
            if ((object)contract == null)
            {
                return null;
            }
            if (!RemotingServices.IsObjectOutOfAppDomain(contract) && ((object)contract).GetType().Equals(typeof(IOfflineDriveDataSourceViewToContractHostAdapter)))
            {
                return ((IOfflineDriveDataSourceViewToContractHostAdapter)(object)contract).GetSourceView();
            }
            return new IOfflineDriveDataSourceContractToViewHostAdapter(contract);
        }

        internal static IOfflineDriveDataSourceContract ViewToContractAdapter(IOfflineDriveDataSource view)
        {
            if ((object)view == null)
            {
                return null;
            }
            if (((object)view).GetType().Equals(typeof(IOfflineDriveDataSourceContractToViewHostAdapter)))
            {
                return ((IOfflineDriveDataSourceContractToViewHostAdapter)(object)view).GetSourceContract();
            }
            return new IOfflineDriveDataSourceViewToContractHostAdapter(view);
        }
    }
}
