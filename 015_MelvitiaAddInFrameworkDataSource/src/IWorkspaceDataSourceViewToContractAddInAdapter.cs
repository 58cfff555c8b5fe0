namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
	using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
	using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
	using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
	using System;
	using System.AddIn.Contract;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;


	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	[System.AddIn.Pipeline.AddInAdapterAttribute()]
	public class IWorkspaceDataSourceViewToContractAddInAdapter :	System.AddIn.Pipeline.ContractBase, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract, System.AddIn.Contract.IContract
	{
		private IWorkspaceDataSource _view;
		
		public void Initialize(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation information)
		{
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProviderInitializationInformation viewInformation = ProviderInitializationInformationAddInAdapter.ContractToViewAdapter(information);
			Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext viewExecutionContext = ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext);
			((IDriveDataSource)_view).Initialize(viewExecutionContext, viewInformation);
		}
		public IWorkspaceDataSourceViewToContractAddInAdapter(IWorkspaceDataSource view)
		{
			_view = view;
		}
		
		
		public virtual void SetJunctionPoint(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath junctionPoint)
		{
			_view.SetJunctionPoint(FolderPathAddInAdapter.ContractToViewAdapter(junctionPoint));
		}
		public virtual string RelativePathToFullPath(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath relativePath)
		{
			return _view.RelativePathToFullPath(RelativePathAddInAdapter.ContractToViewAdapter(relativePath));
		}
		
		public virtual void CreateDummyFiles(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] paths)
		{
			_view.CreateDummyFiles(RelativePathArrayAddInAdapter.ContractToViewAdapter(paths));
		}
		
		public virtual void FixReferences(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath fileToFix, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath finalDestinationPath, string inventorProjectFileFullPath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference[] updatedReferences)
		{
			_view.FixReferences(FilePathAddInAdapter.ContractToViewAdapter(fileToFix), FilePathAddInAdapter.ContractToViewAdapter(finalDestinationPath), inventorProjectFileFullPath, UpdatedReferenceArrayAddInAdapter.ContractToViewAdapter(updatedReferences));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath GetMappedPath(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath sourceRelativePath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath defaultRelativePath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[] pathPrefixOverrides)
		{
			return RelativePathAddInAdapter.ViewToContractAdapter(_view.GetMappedPath(RelativePathAddInAdapter.ContractToViewAdapter(sourceRelativePath), RelativePathAddInAdapter.ContractToViewAdapter(defaultRelativePath), RelativePathToRelativePathArrayAddInAdapter.ContractToViewAdapter(pathPrefixOverrides)));
		}
		public virtual void OverrideRootPathLength(int length)
		{
			_view.OverrideRootPathLength(length);
		}
		
		public virtual bool DoDwgsRequireInventorProjectFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[] dwgFiles)
		{
			return _view.DoDwgsRequireInventorProjectFile(FilePathArrayAddInAdapter.ContractToViewAdapter(dwgFiles));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation GetInformation()
		{
			return DataSourceInformationAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetInformation());
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetChildren(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentItem, bool containerOnly)
		{
			return ItemArrayAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetChildren(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(parentItem), containerOnly));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse GetPropertiesForItems(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] propertyDefinitionIds, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings settings)
		{
			return GetPropertyResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetPropertiesForItems(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(items), IdentifierArrayAddInAdapter.ContractToViewAdapter(propertyDefinitionIds), GetPropertySettingsAddInAdapter.ContractToViewAdapter(settings)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse GetItemFromData(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string data)
		{
			return ItemDataResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetItemFromData(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), data));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] GetCommands(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext context, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] currentCommands)
		{
			return CommandArrayAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetCommands(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), CommandContextAddInAdapter.ContractToViewAdapter(context), CommandArrayAddInAdapter.ContractToViewAdapter(currentCommands)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult ExecuteCommand(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string commandId, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext context)
		{
			return CommandResultAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).ExecuteCommand(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), commandId, CommandContextAddInAdapter.ContractToViewAdapter(context)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract GetOrCreateFolder(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath path)
		{
			return ItemAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetOrCreateFolder(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), FolderRelativePathAddInAdapter.ContractToViewAdapter(path)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetItemsByPaths(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] paths)
		{
			return ItemArrayAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetItemsByPaths(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathArrayAddInAdapter.ContractToViewAdapter(paths)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] itemIds)
		{
			return IdentifierAndItemKeyValuePairArrayAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetItemsByPermanentIds(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), IdentifierArrayAddInAdapter.ContractToViewAdapter(itemIds)));
		}
		public virtual string GetProviderPermanentId(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			return ((IDriveDataSource)_view).GetProviderPermanentId(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}


		public virtual string GetItemPermanentId(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return ((IDriveDataSource)_view).GetItemPermanentId(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DownloadResponse Download(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath filePath)
		{
			return DownloadResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Download(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), FilePathAddInAdapter.ContractToViewAdapter(filePath)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse Upload(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract container, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath filePath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ExistingItemInformation itemExistence, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] children, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] circularReferencesToUploadedItem, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] properties)
		{
			return UploadResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Upload(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(container), FilePathAddInAdapter.ContractToViewAdapter(filePath), ExistingItemInformationAddInAdapter.ContractToViewAdapter(itemExistence), ReferencedItemArrayAddInAdapter.ContractToViewAdapter(children), ReferencedItemArrayAddInAdapter.ContractToViewAdapter(circularReferencesToUploadedItem), KeyValuePairArrayAddInAdapter.ContractToViewAdapter(properties)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Delete(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] itemsToDelete)
		{
			return CommandResultAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Delete(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(itemsToDelete)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Move(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] itemsToMove, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract targetLocation)
		{
			return CommandResultAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Move(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(itemsToMove), ItemAddInAdapter.ContractToViewAdapter(targetLocation)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Rename(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract itemToRename, string newName)
		{
			return CommandResultAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).Rename(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(itemToRename), newName));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse GetReferences(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
		{
			return GetReferenceResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetReferences(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(items)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ExecuteMethod(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string method, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] parameters)
		{
			return KeyValuePairArrayAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).ExecuteMethod(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), method, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(parameters)));
		}
		public virtual byte[] GetThumbnail(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, int maximumSize)
		{
			return ((IDriveDataSource)_view).GetThumbnail(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), maximumSize);
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation GetVersionInformation(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] versionIdentityProperties)
		{
			return VersionInformationAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetVersionInformation(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), FilePathAddInAdapter.ContractToViewAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(versionIdentityProperties)));
		}
		public virtual void SignOut(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			((IDriveDataSource)_view).SignOut(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}
		public virtual void SignIn(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			((IDriveDataSource)_view).SignIn(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}
		public virtual void SingleSignOnLoginStatusChanged(bool isLoggedIn)
		{
			((IDriveDataSource)_view).SingleSignOnLoginStatusChanged(isLoggedIn);
		}
		public virtual void About(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			((IDriveDataSource)_view).About(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}
		
		public virtual string GetInventorProjectFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath relativePathOfItem)
		{
			return ((IDriveDataSource)_view).GetInventorProjectFile(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathAddInAdapter.ContractToViewAdapter(relativePathOfItem));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] path)
		{
			return KeyValuePairArrayAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetOverridePathPrefixForRelatedData(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathArrayAddInAdapter.ContractToViewAdapter(path)));
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults IsFileOperationAllowed(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] sourceItems, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath targetFolder, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations allowedOperations)
		{
			return AllowedFileOperationResultsAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).IsFileOperationAllowed(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), RelativePathArrayAddInAdapter.ContractToViewAdapter(sourceItems), FolderRelativePathAddInAdapter.ContractToViewAdapter(targetFolder), FileOperationsAddInAdapter.ContractToViewAdapter(allowedOperations)));
		}
		public virtual string GetPropertyDisplayNameFromSystemName(string systemName)
		{
			return ((IDriveDataSource)_view).GetPropertyDisplayNameFromSystemName(systemName);
		}
		
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract NewFolder(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentFolder, string desiredPrefix, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] existingItemsWithPrefix)
		{
			return ItemAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).NewFolder(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(parentFolder), desiredPrefix, RelativePathArrayAddInAdapter.ContractToViewAdapter(existingItemsWithPrefix)));
		}
		public virtual void Shutdown(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			((IDriveDataSource)_view).Shutdown(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext));
		}


		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse TranslateItem(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, string translationType, string outputPath, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] customParameters)
		{
			return TranslationResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).TranslateItem(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item), translationType, outputPath, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(customParameters)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings GetUploadSettings(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Int64[] fileSizesInNextLevel)
		{
			return UploadSettingsAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetUploadSettings(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), fileSizesInNextLevel));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse LockFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return LockResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).LockFile(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse UnlockFile(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return LockResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).UnlockFile(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemAddInAdapter.ContractToViewAdapter(item)));
		}
		public virtual Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse GetLockStatus(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
		{
			return LockStatusResponseAddInAdapter.ViewToContractAdapter(((IDriveDataSource)_view).GetLockStatus(ExecutionContextAddInAdapter.ContractToViewAdapter(executionContext), ItemArrayAddInAdapter.ContractToViewAdapter(items)));
		}
		
		internal IWorkspaceDataSource GetSourceView()
		{
			return _view;
		}
	}
}
