using System;
using System.CodeDom.Compiler;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.Security;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	[GeneratedCodeAttribute("PipelineBuilder","1.0.0.0"), AddInAdapter]
	public class IDriveDataSourceViewToContractAddInAdapter : ContractBase, IDriveDataSourceContract, IContract
	{
		public void Initialize (Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation information) {
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProviderInitializationInformation information2 = ProviderInitializationInformationAddInAdapter.ContractToViewAdapter(information);
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext2 = ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext);
			this._view.Initialize(executionContext2, information2);
		}
		
		Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSource _view;
		
		public IDriveDataSourceViewToContractAddInAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSource view)
		{
			this._view = view;
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation GetInformation()
		{
			return DataSourceInformationAddInAdapter.ViewToContractAdapter(this._view.GetInformation());
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetChildren(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentItem, bool containerOnly)
		{
			return ItemArrayAddInAdapter.ViewToContractAdapter(this._view.GetChildren(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(parentItem), containerOnly));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse GetPropertiesForItems(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items, Identifier[] propertyDefinitionIds, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings settings)
		{
			return GetPropertyResponseAddInAdapter.ViewToContractAdapter(this._view.GetPropertiesForItems(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(items), IdentifierArrayAddInAdapter.ContractToViewAdapter(propertyDefinitionIds), GetPropertySettingsAddInAdapter.ContractToViewAdapter(settings)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse GetItemFromData(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string data)
		{
			return ItemDataResponseAddInAdapter.ViewToContractAdapter(this._view.GetItemFromData(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), data));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] GetCommands(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext context, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] currentCommands)
		{
			return CommandArrayAddInAdapter.ViewToContractAdapter(this._view.GetCommands(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), CommandContextAddInAdapter.ContractToViewAdapter(context), CommandArrayAddInAdapter.ContractToViewAdapter(currentCommands)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult ExecuteCommand(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string commandId, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext context)
		{
			return CommandResultAddInAdapter.ViewToContractAdapter(this._view.ExecuteCommand(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), commandId, CommandContextAddInAdapter.ContractToViewAdapter(context)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract GetOrCreateFolder(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, FolderRelativePath path)
		{
			return ItemAddInAdapter.ViewToContractAdapter(this._view.GetOrCreateFolder(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), FolderRelativePathAddInAdapter.ContractToViewAdapter(path)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetItemsByPaths(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, RelativePath[] paths)
		{
			return ItemArrayAddInAdapter.ViewToContractAdapter(this._view.GetItemsByPaths(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathArrayAddInAdapter.ContractToViewAdapter(paths)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Identifier[] itemIds)
		{
			return IdentifierAndItemKeyValuePairArrayAddInAdapter.ViewToContractAdapter(this._view.GetItemsByPermanentIds(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), IdentifierArrayAddInAdapter.ContractToViewAdapter(itemIds)));
		}
		
		public virtual string GetProviderPermanentId(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			return this._view.GetProviderPermanentId(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}
		
		public virtual string GetItemPermanentId(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return this._view.GetItemPermanentId(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DownloadResponse Download(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, FilePath filePath)
		{
			return DownloadResponseAddInAdapter.ViewToContractAdapter(this._view.Download(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), FilePathAddInAdapter.ContractToViewAdapter(filePath)));
		}

		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse Upload(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract container, FilePath filePath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
		{
			return UploadResponseAddInAdapter.ViewToContractAdapter(this._view.Upload(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(container), FilePathAddInAdapter.ContractToViewAdapter(filePath), ExistingItemInformationAddInAdapter.ContractToViewAdapter(itemExistence), ReferencedItemArrayAddInAdapter.ContractToViewAdapter(children), ReferencedItemArrayAddInAdapter.ContractToViewAdapter(circularReferencesToUploadedItem), KeyValuePairArrayAddInAdapter.ContractToViewAdapter(properties)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Delete(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract[] itemsToDelete)
		{
			return CommandResultAddInAdapter.ViewToContractAdapter(this._view.Delete(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(itemsToDelete)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Move(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract[] itemsToMove, ItemContract targetLocation)
		{
			return CommandResultAddInAdapter.ViewToContractAdapter(this._view.Move(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(itemsToMove), ItemAddInAdapter.ContractToViewAdapter(targetLocation)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Rename(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract itemToRename, string newName)
		{
			return CommandResultAddInAdapter.ViewToContractAdapter(this._view.Rename(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(itemToRename), newName));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse GetReferences(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
		{
			return GetReferenceResponseAddInAdapter.ViewToContractAdapter(this._view.GetReferences(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(items)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ExecuteMethod(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string method, KeyValuePair[] parameters)
		{
			return KeyValuePairArrayAddInAdapter.ViewToContractAdapter(this._view.ExecuteMethod(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), method, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(parameters)));
		}
		
		public virtual byte[] GetThumbnail(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item, int maximumSize)
		{
			return this._view.GetThumbnail(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), maximumSize);
		}

		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation GetVersionInformation(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, ItemContract item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] versionIdentityProperties)
		{
			return VersionInformationAddInAdapter.ViewToContractAdapter(this._view.GetVersionInformation(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), FilePathAddInAdapter.ContractToViewAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(versionIdentityProperties)));
		}
		
		public virtual void SignOut(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			this._view.SignOut(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}
		
		public virtual void SignIn(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			this._view.SignIn(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}
		
		public virtual void SingleSignOnLoginStatusChanged(bool isLoggedIn)
		{
			this._view.SingleSignOnLoginStatusChanged(isLoggedIn);
		}
		
		public virtual void About(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			this._view.About(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}
		
		public virtual string GetInventorProjectFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, RelativePath relativePathOfItem) {
			return this._view.GetInventorProjectFile(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathAddInAdapter.ContractToViewAdapter(relativePathOfItem));
		}

  	    public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] path)
		{
			return KeyValuePairArrayAddInAdapter.ViewToContractAdapter(this._view.GetOverridePathPrefixForRelatedData(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathArrayAddInAdapter.ContractToViewAdapter(path)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults IsFileOperationAllowed(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] sourceItems, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath targetFolder, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations allowedOperations)
		{
			return AllowedFileOperationResultsAddInAdapter.ViewToContractAdapter(this._view.IsFileOperationAllowed(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathArrayAddInAdapter.ContractToViewAdapter(sourceItems), FolderRelativePathAddInAdapter.ContractToViewAdapter(targetFolder), FileOperationsAddInAdapter.ContractToViewAdapter(allowedOperations)));
		}
		
		public virtual string GetPropertyDisplayNameFromSystemName(string systemName)
		{
			return this._view.GetPropertyDisplayNameFromSystemName(systemName);
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract NewFolder(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentFolder, string desiredPrefix, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] existingItemsWithPrefix)
		{
			return ItemAddInAdapter.ViewToContractAdapter(this._view.NewFolder(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(parentFolder), desiredPrefix, RelativePathArrayAddInAdapter.ContractToViewAdapter(existingItemsWithPrefix)));
		}
		
		public virtual void Shutdown(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			this._view.Shutdown(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}

		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse TranslateItem(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, string translationType, string outputPath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] customParameters)
		{
			return TranslationResponseAddInAdapter.ViewToContractAdapter(this._view.TranslateItem(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), translationType, outputPath, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(customParameters)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings GetUploadSettings(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, long[] fileSizesInNextLevel)
		{
			return UploadSettingsAddInAdapter.ViewToContractAdapter(this._view.GetUploadSettings(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), fileSizesInNextLevel));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse LockFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return LockResponseAddInAdapter.ViewToContractAdapter(this._view.LockFile(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse UnlockFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return LockResponseAddInAdapter.ViewToContractAdapter(this._view.UnlockFile(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse GetLockStatus(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
		{
			return LockStatusResponseAddInAdapter.ViewToContractAdapter(this._view.GetLockStatus(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(items)));
		}

		internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSource GetSourceView()
		{
			return this._view;
		}
	}
}
