namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
using System;
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Linq;
using contractv2_System_AddIn = System.AddIn.Contract;
using hostview_AddInFramework_DataSourceProviders_HostViews_V1500 = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;


[GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
[HostAdapterAttribute()]
public class IDriveDataSourceContractToViewHostAdapter : hostview_AddInFramework_DataSourceProviders_HostViews_V1500.IDriveDataSource
{
	
	private contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource.IDriveDataSourceContract _contract;
	
	private ContractHandle _handle;
	
	static IDriveDataSourceContractToViewHostAdapter()
	{
	}
	
	public IDriveDataSourceContractToViewHostAdapter(contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource.IDriveDataSourceContract contract)
	{
		this._contract = contract;
		this._handle = new ContractHandle(contract);
	}

	/// <summary>
	/// Get information about the data source
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.DataSourceInformation GetInformation()
	{
		return DataSourceInformationHostAdapter.ContractToViewAdapter(this._contract.GetInformation());
	}
	
	/// <summary>
	/// Initialize the provider
	/// </summary>
	public void Initialize(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ProviderInitializationInformation initializationInformation)
	{
		this._contract.Initialize(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ProviderInitializationInformationHostAdapter.ViewToContractAdapter(initializationInformation));
	}

	/// <summary>
	/// Get the Children for the parent item
	/// If multiple configurations exist for the same component the occurrence and model created by the item are returned.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item[] GetChildren(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item parentItem, bool containerOnly)
	{
		return ItemArrayHostAdapter.ContractToViewAdapter(this._contract.GetChildren(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(parentItem), containerOnly));
	}
	
	/// <summary>
	/// Bulk get properties for items.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.GetPropertyResponse GetPropertiesForItems(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item[] items, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier[] propertyDefinitionIds, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.GetPropertySettings settings)
	{
		return GetPropertyResponseHostAdapter.ContractToViewAdapter(this._contract.GetPropertiesForItems(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items), IdentifierArrayHostAdapter.ViewToContractAdapter(propertyDefinitionIds), GetPropertySettingsHostAdapter.ViewToContractAdapter(settings)));
	}
	
	/// <summary>
	/// Allows a provider to lazy load the item based on the data provided in the identity object
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ItemDataResponse GetItemFromData(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, string data)
	{
		return ItemDataResponseHostAdapter.ContractToViewAdapter(this._contract.GetItemFromData(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), data));
	}
	
	/// <summary>
	/// Returns the commands for the command context.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Command[] GetCommands(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.CommandContext context, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Command[] currentCommands)
	{
		return CommandArrayHostAdapter.ContractToViewAdapter(this._contract.GetCommands(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), CommandContextHostAdapter.ViewToContractAdapter(context), CommandArrayHostAdapter.ViewToContractAdapter(currentCommands)));
	}
	
	/// <summary>
	/// Execute the command
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.CommandResult ExecuteCommand(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, string commandId, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.CommandContext context)
	{
		return CommandResultHostAdapter.ContractToViewAdapter(this._contract.ExecuteCommand(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), commandId, CommandContextHostAdapter.ViewToContractAdapter(context)));
	}
	
	/// <summary>
	/// Gets or creates the simple folder item structure starting from the drive.
	/// If the folder already exists, the folder will be returned.
	/// If the folder does not exist the folder will be created and then returned
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item GetOrCreateFolder(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FolderRelativePath path)
	{
		return ItemHostAdapter.ContractToViewAdapter(this._contract.GetOrCreateFolder(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), FolderRelativePathHostAdapter.ViewToContractAdapter(path)));
	}
	
	/// <summary>
	/// Gets items by path - returns the Item objects for the paths.  If the item does not exist the Item should be NULL.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item[] GetItemsByPaths(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.RelativePath[] paths)
	{
		return ItemArrayHostAdapter.ContractToViewAdapter(this._contract.GetItemsByPaths(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(paths)));
	}
	
	/// <summary>
	/// Resolves Item Permanent Ids bidirectionally to return the Item and the Id for the item if any. Item or Id shouldn't be NULL together.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier[] itemIds)
	{
		return IdentifierAndItemKeyValuePairArrayHostAdapter.ContractToViewAdapter(this._contract.GetItemsByPermanentIds(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), IdentifierArrayHostAdapter.ViewToContractAdapter(itemIds)));
	}
	
	/// <summary>
	/// Get the permanent Id for a workspace
	/// </summary>
	public string GetProviderPermanentId(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext)
	{
		return this._contract.GetProviderPermanentId(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
	}

	/// <summary>
	/// Get the permanent Id for an item
	/// </summary>
	public string GetItemPermanentId(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item item)
	{
		return this._contract.GetItemPermanentId(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item));
	}
	
	/// <summary>
	/// Download the item.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.DownloadResponse Download(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item item, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FilePath filePath)
	{
		return DownloadResponseHostAdapter.ContractToViewAdapter(this._contract.Download(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), FilePathHostAdapter.ViewToContractAdapter(filePath)));
	}
	
	/// <summary>
	/// Upload a new item to the Vault
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.UploadResponse Upload(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item container, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FilePath filePath, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExistingItemInformation itemExistence, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ReferencedItem[] children, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ReferencedItem[] circularReferencesToUploadedItem, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.KeyValuePair[] properties)
	{
		return UploadResponseHostAdapter.ContractToViewAdapter(this._contract.Upload(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(container), FilePathHostAdapter.ViewToContractAdapter(filePath), ExistingItemInformationHostAdapter.ViewToContractAdapter(itemExistence), ReferencedItemArrayHostAdapter.ViewToContractAdapter(children), ReferencedItemArrayHostAdapter.ViewToContractAdapter(circularReferencesToUploadedItem), KeyValuePairArrayHostAdapter.ViewToContractAdapter(properties)));
	}
	
	/// <summary>
	/// Delete the item
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.CommandResult Delete(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item[] itemsToDelete)
	{
		return CommandResultHostAdapter.ContractToViewAdapter(this._contract.Delete(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(itemsToDelete)));
	}
	
	/// <summary>
	/// Move the Item to a new location
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.CommandResult Move(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item[] itemsToMove, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item targetLocation)
	{
		return CommandResultHostAdapter.ContractToViewAdapter(this._contract.Move(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(itemsToMove), ItemHostAdapter.ViewToContractAdapter(targetLocation)));
	}
	
	/// <summary>
	/// Rename the item
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.CommandResult Rename(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item itemToRename, string newName)
	{
		return CommandResultHostAdapter.ContractToViewAdapter(this._contract.Rename(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(itemToRename), newName));
	}
	
	/// <summary>
	/// Gets the references to the item
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.GetReferenceResponse GetReferences(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item[] items)
	{
		return GetReferenceResponseHostAdapter.ContractToViewAdapter(this._contract.GetReferences(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items)));
	}
	
	/// <summary>
	/// Execute a method on the data source - Bridge.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.KeyValuePair[] ExecuteMethod(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, string method, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.KeyValuePair[] parameters)
	{
		return KeyValuePairArrayHostAdapter.ContractToViewAdapter(this._contract.ExecuteMethod(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), method, KeyValuePairArrayHostAdapter.ViewToContractAdapter(parameters)));
	}
	
	/// <summary>
	/// Get Item thumbnail.
	/// </summary>
	public byte[] GetThumbnail(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item item, int maximumSize)
	{
		return this._contract.GetThumbnail(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), maximumSize);
	}
	
	/// <summary>
	/// Get Version Information about Item
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.VersionInformation GetVersionInformation(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item item, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.KeyValuePair[] versionIdentityProperties)
	{
		return VersionInformationHostAdapter.ContractToViewAdapter(this._contract.GetVersionInformation(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), FilePathHostAdapter.ViewToContractAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, KeyValuePairArrayHostAdapter.ViewToContractAdapter(versionIdentityProperties)));
	}
	
	/// <summary>
	/// Sign the user out
	/// </summary>
	public void SignOut(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext)
	{
		this._contract.SignOut(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
	}
	
	/// <summary>
	/// Called when the user signs in
	/// </summary>
	public void SignIn(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext)
	{
		this._contract.SignIn(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
	}
	
	/// <summary>
	/// Called when the SingleSignOn login status changes
	/// </summary>
	public void SingleSignOnLoginStatusChanged(bool isLoggedIn)
	{
		this._contract.SingleSignOnLoginStatusChanged(isLoggedIn);
	}
	
	/// <summary>
	/// Allows a drive to export the about dialog information.
	/// </summary>
	public void About(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext)
	{
		this._contract.About(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
	}
	
	/// <summary>
	/// Gets the project file for the item
	/// </summary>
	public string GetInventorProjectFile(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.RelativePath relativePathOfItem)
	{
		return this._contract.GetInventorProjectFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathHostAdapter.ViewToContractAdapter(relativePathOfItem));
	}
	
	/// <summary>
	/// Gets any overrides for mapping of vault paths and names for users.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.KeyValuePair[] GetOverridePathPrefixForRelatedData(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.RelativePath[] path)
	{
		return KeyValuePairArrayHostAdapter.ContractToViewAdapter(this._contract.GetOverridePathPrefixForRelatedData(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(path)));
	}

	/// <summary>
	/// Returns whether the semantics of a file operation is allowed. This information will be used for enabling and disabling commands. This method should avoid accessing the Vault.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.AllowedFileOperationResults IsFileOperationAllowed(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.RelativePath[] sourceItems, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FolderRelativePath targetFolder, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.FileOperations allowedOperations)
	{
		return AllowedFileOperationResultsHostAdapter.ContractToViewAdapter(this._contract.IsFileOperationAllowed(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), RelativePathArrayHostAdapter.ViewToContractAdapter(sourceItems), FolderRelativePathHostAdapter.ViewToContractAdapter(targetFolder), FileOperationsHostAdapter.ViewToContractAdapter(allowedOperations)));
	}
	
	/// <summary>
	/// Gets the display name of the property
	/// </summary>
	public string GetPropertyDisplayNameFromSystemName(string systemName)
	{
		return this._contract.GetPropertyDisplayNameFromSystemName(systemName);
	}
	
	/// <summary>
	/// Creates a new unconfigured folder. This method should avoid accessing the Vault.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item NewFolder(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item parentFolder, string desiredPrefix, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.RelativePath[] existingItemsWithPrefix)
	{
		return ItemHostAdapter.ContractToViewAdapter(this._contract.NewFolder(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(parentFolder), desiredPrefix, RelativePathArrayHostAdapter.ViewToContractAdapter(existingItemsWithPrefix)));
	}
	
	/// <summary>
	/// Shutdown the Provider
	/// </summary>
	public void Shutdown(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext)
	{
		this._contract.Shutdown(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
	}
	
	/// <summary>
	/// Translate the item
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.TranslationResponse TranslateItem(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item item, string translationType, string outputPath, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.KeyValuePair[] customParameters)
	{
		return TranslationResponseHostAdapter.ContractToViewAdapter(this._contract.TranslateItem(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item), translationType, outputPath, KeyValuePairArrayHostAdapter.ViewToContractAdapter(customParameters)));
	}
	
	/// <summary>
	/// Get Upload Settings
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.UploadSettings GetUploadSettings(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, long[] fileSizesInNextLevel)
	{
		return UploadSettingsHostAdapter.ContractToViewAdapter(this._contract.GetUploadSettings(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), fileSizesInNextLevel));
	}
	
	/// <summary>
	/// Checks out the file so that other users can't access the file object.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.LockResponse LockFile(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item item)
	{
		return LockResponseHostAdapter.ContractToViewAdapter(this._contract.LockFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item)));
	}
	
	/// <summary>
	/// Cancels the file checkout.
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.LockResponse UnlockFile(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item item)
	{
		return LockResponseHostAdapter.ContractToViewAdapter(this._contract.UnlockFile(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemHostAdapter.ViewToContractAdapter(item)));
	}
	
	/// <summary>
	/// Returns the lock status for the specified items 
	/// </summary>
	public hostview_AddInFramework_DataSourceProviders_HostViews_V1500.LockStatusResponse GetLockStatus(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.ExecutionContext executionContext, hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Item[] items)
	{
		return LockStatusResponseHostAdapter.ContractToViewAdapter(this._contract.GetLockStatus(ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), ItemArrayHostAdapter.ViewToContractAdapter(items)));
	}
	
	internal contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource.IDriveDataSourceContract GetSourceContract()
	{
		return this._contract;
	}
}
}
