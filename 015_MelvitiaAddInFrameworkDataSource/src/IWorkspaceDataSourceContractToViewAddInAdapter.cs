#pragma warning disable 1591

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System;
    using System.AddIn.Pipeline;
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IWorkspaceDataSourceContractToViewAddInAdapter : Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IWorkspaceDataSource, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IDriveDataSource
    {
        
        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract _contract;
        
        private System.AddIn.Pipeline.ContractHandle _handle;
        
        public IWorkspaceDataSourceContractToViewAddInAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract contract)
        {
            this._contract = contract;
            this._handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }
        
        public void SetJunctionPoint(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath junctionPoint)
        {
            this._contract.SetJunctionPoint(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FolderPathAddInAdapter.ViewToContractAdapter(junctionPoint));
        }
        
        public string RelativePathToFullPath(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath relativePath)
        {
            return this._contract.RelativePathToFullPath(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(relativePath));
        }
        
        public void CreateDummyFiles(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] paths)
        {
            this._contract.CreateDummyFiles(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(paths));
        }
        
        public void FixReferences(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath fileToFix, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath finalDestinationPath, string inventorProjectFileFullPath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UpdatedReference[] updatedReferences)
        {
            this._contract.FixReferences(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(fileToFix), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(finalDestinationPath), inventorProjectFileFullPath, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.UpdatedReferenceArrayAddInAdapter.ViewToContractAdapter(updatedReferences));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath GetMappedPath(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath sourceRelativePath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath defaultRelativePath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePathToRelativePath[] pathPrefixOverrides)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ContractToViewAdapter(this._contract.GetMappedPath(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(sourceRelativePath), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(defaultRelativePath), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathToRelativePathArrayAddInAdapter.ViewToContractAdapter(pathPrefixOverrides)));
        }
        
        public void OverrideRootPathLength(int length)
        {
            this._contract.OverrideRootPathLength(length);
        }
        
        public bool DoDwgsRequireInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath[] dwgFiles)
        {
            return this._contract.DoDwgsRequireInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathArrayAddInAdapter.ViewToContractAdapter(dwgFiles));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DataSourceInformation GetInformation()
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DataSourceInformationAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetInformation());
        }
        
        public void Initialize(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ProviderInitializationInformation initializationInformation)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Initialize(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ProviderInitializationInformationAddInAdapter.ViewToContractAdapter(initializationInformation));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetChildren(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item parentItem, bool containerOnly)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetChildren(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(parentItem), containerOnly));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertyResponse GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] propertyDefinitionIds, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetPropertySettings settings)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetPropertyResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(items), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierArrayAddInAdapter.ViewToContractAdapter(propertyDefinitionIds), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetPropertySettingsAddInAdapter.ViewToContractAdapter(settings)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ItemDataResponse GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string data)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemDataResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), data));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] GetCommands(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext context, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command[] currentCommands)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandArrayAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetCommands(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandContextAddInAdapter.ViewToContractAdapter(context), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandArrayAddInAdapter.ViewToContractAdapter(currentCommands)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string commandId, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext context)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), commandId, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandContextAddInAdapter.ViewToContractAdapter(context)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath path)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FolderRelativePathAddInAdapter.ViewToContractAdapter(path)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] paths)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(paths)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] itemIds)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierAndItemKeyValuePairArrayAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.IdentifierArrayAddInAdapter.ViewToContractAdapter(itemIds)));
        }
        
        public string GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.DownloadResponse Download(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath filePath)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.DownloadResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Download(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(filePath)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse Upload(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item container, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath filePath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExistingItemInformation itemExistence, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ReferencedItem[] children, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ReferencedItem[] circularReferencesToUploadedItem, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] properties)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.UploadResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Upload(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(container), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(filePath), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExistingItemInformationAddInAdapter.ViewToContractAdapter(itemExistence), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ReferencedItemArrayAddInAdapter.ViewToContractAdapter(children), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ReferencedItemArrayAddInAdapter.ViewToContractAdapter(circularReferencesToUploadedItem), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(properties)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Delete(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] itemsToDelete)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Delete(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(itemsToDelete)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Move(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] itemsToMove, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item targetLocation)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Move(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(itemsToMove), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(targetLocation)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandResult Rename(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item itemToRename, string newName)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandResultAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Rename(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(itemToRename), newName));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceResponse GetReferences(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.GetReferenceResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetReferences(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, string method, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] parameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), method, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(parameters)));
        }
        
        public byte[] GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, int maximumSize)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item), maximumSize);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.VersionInformation GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] versionIdentityProperties)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.VersionInformationAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FilePathAddInAdapter.ViewToContractAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(versionIdentityProperties)));
        }
        
        public void SignOut(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).SignOut(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SignIn(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).SignIn(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).SingleSignOnLoginStatusChanged(isLoggedIn);
        }
        
        public void About(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).About(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public string GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath relativePathOfItem)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathAddInAdapter.ViewToContractAdapter(relativePathOfItem));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] path)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(path)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.AllowedFileOperationResults IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] sourceItems, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath targetFolder, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FileOperations allowedOperations)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.AllowedFileOperationResultsAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(sourceItems), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FolderRelativePathAddInAdapter.ViewToContractAdapter(targetFolder), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.FileOperationsAddInAdapter.ViewToContractAdapter(allowedOperations)));
        }
        
        public string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetPropertyDisplayNameFromSystemName(systemName);
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item NewFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item parentFolder, string desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] existingItemsWithPrefix)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).NewFolder(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(parentFolder), desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.RelativePathArrayAddInAdapter.ViewToContractAdapter(existingItemsWithPrefix)));
        }
        
        public void Shutdown(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Shutdown(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.TranslationResponse TranslateItem(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item, string translationType, string outputPath, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] customParameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.TranslationResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).TranslateItem(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item), translationType, outputPath, Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.KeyValuePairArrayAddInAdapter.ViewToContractAdapter(customParameters)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadSettings GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.UploadSettingsAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), fileSizesInNextLevel));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse LockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).LockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockResponse UnlockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item item)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).UnlockFile(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemAddInAdapter.ViewToContractAdapter(item)));
        }
        
        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LockStatusResponse GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item[] items)
        {
            return Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.LockStatusResponseAddInAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ExecutionContextAddInAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.ItemArrayAddInAdapter.ViewToContractAdapter(items)));
        }
        
        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract GetSourceContract()
        {
            return this._contract;
        }
    }
}
