using System;
using System.Resources;
using System.AddIn;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.CodeDom.Compiler;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
 
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
	/// <summary>
	/// This class was automatically generated.
	/// </summary>
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class IWorkspaceDataSourceViewToContractHostAdapter : ContractBase, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract
	{

		private global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IWorkspaceDataSource _view;

		public IWorkspaceDataSourceViewToContractHostAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IWorkspaceDataSource view)
		{
			_view = view;
		}

		#region IWorkspaceDataSourceContract functions

		public virtual void SetJunctionPoint(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath junctionPoint)
		{
			_view.SetJunctionPoint(FolderPathHostAdapter.ContractToViewAdapter(junctionPoint));
		}

		public virtual string RelativePathToFullPath(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath relativePath)
		{
			return _view.RelativePathToFullPath(RelativePathHostAdapter.ContractToViewAdapter(relativePath));
		}

		public virtual void CreateDummyFiles(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] paths)
		{
			_view.CreateDummyFiles(RelativePathArrayHostAdapter.ContractToViewAdapter(paths));
		}

		public virtual void FixReferences(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath fileToFix, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath finalDestinationPath, string inventorProjectFileFullPath, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UpdatedReference[] updatedReferences)
		{
			_view.FixReferences(FilePathHostAdapter.ContractToViewAdapter(fileToFix), FilePathHostAdapter.ContractToViewAdapter(finalDestinationPath), inventorProjectFileFullPath, UpdatedReferenceArrayHostAdapter.ContractToViewAdapter(updatedReferences));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath GetMappedPath(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath sourceRelativePath, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath defaultRelativePath, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[] pathPrefixOverrides)
		{
			return RelativePathHostAdapter.ViewToContractAdapter(_view.GetMappedPath(RelativePathHostAdapter.ContractToViewAdapter(sourceRelativePath), RelativePathHostAdapter.ContractToViewAdapter(defaultRelativePath), RelativePathToRelativePathArrayHostAdapter.ContractToViewAdapter(pathPrefixOverrides)));
		}

		public virtual void OverrideRootPathLength(int length)
		{
			_view.OverrideRootPathLength(length);
		}

		public virtual bool DoDwgsRequireInventorProjectFile(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath[] dwgFiles)
		{
			return _view.DoDwgsRequireInventorProjectFile(FilePathArrayHostAdapter.ContractToViewAdapter(dwgFiles));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DataSourceInformation GetInformation()
		{
			return DataSourceInformationHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetInformation());
		}

		public virtual void Initialize(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation initializationInformation)
		{
			((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).Initialize(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ProviderInitializationInformationHostAdapter.ContractToViewAdapter(initializationInformation));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetChildren(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentItem, bool containerOnly)
		{
			return ItemArrayHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetChildren(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(parentItem), containerOnly));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertyResponse GetPropertiesForItems(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] propertyDefinitionIds, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetPropertySettings settings)
		{
			return GetPropertyResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetPropertiesForItems(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items), IdentifierArrayHostAdapter.ContractToViewAdapter(propertyDefinitionIds), GetPropertySettingsHostAdapter.ContractToViewAdapter(settings)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemDataResponse GetItemFromData(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string data)
		{
			return ItemDataResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetItemFromData(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), data));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] GetCommands(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext context, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command[] currentCommands)
		{
			return CommandArrayHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetCommands(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), CommandContextHostAdapter.ContractToViewAdapter(context), CommandArrayHostAdapter.ContractToViewAdapter(currentCommands)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult ExecuteCommand(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string commandId, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandContext context)
		{
			return CommandResultHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).ExecuteCommand(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), commandId, CommandContextHostAdapter.ContractToViewAdapter(context)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract GetOrCreateFolder(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath path)
		{
			return ItemHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetOrCreateFolder(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), FolderRelativePathHostAdapter.ContractToViewAdapter(path)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] GetItemsByPaths(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] paths)
		{
			return ItemArrayHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetItemsByPaths(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(paths)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] itemIds)
		{
			return IdentifierAndItemKeyValuePairArrayHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetItemsByPermanentIds(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), IdentifierArrayHostAdapter.ContractToViewAdapter(itemIds)));
		}

		public virtual string GetProviderPermanentId(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			return ((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetProviderPermanentId(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
		}

		public virtual string GetItemPermanentId(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return ((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetItemPermanentId(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.DownloadResponse Download(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath filePath)
		{
			return DownloadResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).Download(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), FilePathHostAdapter.ContractToViewAdapter(filePath)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadResponse Upload(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract container, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath filePath, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ExistingItemInformation itemExistence, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] children, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] circularReferencesToUploadedItem, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] properties)
		{
			return UploadResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).Upload(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(container), FilePathHostAdapter.ContractToViewAdapter(filePath), ExistingItemInformationHostAdapter.ContractToViewAdapter(itemExistence), ReferencedItemArrayHostAdapter.ContractToViewAdapter(children), ReferencedItemArrayHostAdapter.ContractToViewAdapter(circularReferencesToUploadedItem), KeyValuePairArrayHostAdapter.ContractToViewAdapter(properties)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Delete(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] itemsToDelete)
		{
			return CommandResultHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).Delete(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(itemsToDelete)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Move(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] itemsToMove, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract targetLocation)
		{
			return CommandResultHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).Move(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(itemsToMove), ItemHostAdapter.ContractToViewAdapter(targetLocation)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.CommandResult Rename(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract itemToRename, string newName)
		{
			return CommandResultHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).Rename(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(itemToRename), newName));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceResponse GetReferences(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
		{
			return GetReferenceResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetReferences(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ExecuteMethod(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, string method, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] parameters)
		{
			return KeyValuePairArrayHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).ExecuteMethod(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), method, KeyValuePairArrayHostAdapter.ContractToViewAdapter(parameters)));
		}

		public virtual byte[] GetThumbnail(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, int maximumSize)
		{
			return ((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetThumbnail(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), maximumSize);
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.VersionInformation GetVersionInformation(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath localFileName, global::System.DateTime versionIdentityCreateDate, global::System.DateTime versionIdentityLastModifiedDate, global::System.DateTime currentLastModifiedDate, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] versionIdentityProperties)
		{
			return VersionInformationHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetVersionInformation(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), FilePathHostAdapter.ContractToViewAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayHostAdapter.ContractToViewAdapter(versionIdentityProperties)));
		}

		public virtual void SignOut(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).SignOut(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
		}

		public virtual void SignIn(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).SignIn(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
		}

		public virtual void SingleSignOnLoginStatusChanged(bool isLoggedIn)
		{
			((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).SingleSignOnLoginStatusChanged(isLoggedIn);
		}

		public virtual void About(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).About(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
		}

		public virtual string GetInventorProjectFile(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath relativePathOfItem)
		{
			return ((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetInventorProjectFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathHostAdapter.ContractToViewAdapter(relativePathOfItem));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] GetOverridePathPrefixForRelatedData(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] path)
		{
			return KeyValuePairArrayHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetOverridePathPrefixForRelatedData(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(path)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.AllowedFileOperationResults IsFileOperationAllowed(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] sourceItems, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath targetFolder, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.FileOperations allowedOperations)
		{
			return AllowedFileOperationResultsHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).IsFileOperationAllowed(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), RelativePathArrayHostAdapter.ContractToViewAdapter(sourceItems), FolderRelativePathHostAdapter.ContractToViewAdapter(targetFolder), FileOperationsHostAdapter.ContractToViewAdapter(allowedOperations)));
		}

		public virtual string GetPropertyDisplayNameFromSystemName(string systemName)
		{
			return ((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetPropertyDisplayNameFromSystemName(systemName);
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract NewFolder(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract parentFolder, string desiredPrefix, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] existingItemsWithPrefix)
		{
			return ItemHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).NewFolder(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(parentFolder), desiredPrefix, RelativePathArrayHostAdapter.ContractToViewAdapter(existingItemsWithPrefix)));
		}

		public virtual void Shutdown(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext)
		{
			((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).Shutdown(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse TranslateItem(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item, string translationType, string outputPath, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] customParameters)
		{
			return TranslationResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).TranslateItem(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item), translationType, outputPath, KeyValuePairArrayHostAdapter.ContractToViewAdapter(customParameters)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.UploadSettings GetUploadSettings(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, long[] fileSizesInNextLevel)
		{
			return UploadSettingsHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetUploadSettings(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), fileSizesInNextLevel));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse LockFile(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return LockResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).LockFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockResponse UnlockFile(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract item)
		{
			return LockResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).UnlockFile(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemHostAdapter.ContractToViewAdapter(item)));
		}

		public virtual global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.LockStatusResponse GetLockStatus(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext executionContext, global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract[] items)
		{
			return LockStatusResponseHostAdapter.ViewToContractAdapter(((global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource)_view).GetLockStatus(ExecutionContextHostAdapter.ContractToViewAdapter(executionContext), ItemArrayHostAdapter.ContractToViewAdapter(items)));
		}
		#endregion

		internal global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IWorkspaceDataSource GetSourceView()
		{
			return _view;
		}
	}
}
