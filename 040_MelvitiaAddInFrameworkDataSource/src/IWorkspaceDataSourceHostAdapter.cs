namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{


    [System.AddIn.Pipeline.HostAdapter()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IWorkspaceDataSourceContractToViewHostAdapter : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IWorkspaceDataSource, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IDriveDataSource
    {

        private Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract _contract;

        private System.AddIn.Pipeline.ContractHandle _handle;



        public IWorkspaceDataSourceContractToViewHostAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract contract)
        {
            this._contract = contract;
            this._handle = new System.AddIn.Pipeline.ContractHandle(contract);
        }

        public void SetJunctionPoint(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderPath junctionPoint)
        {
            this._contract.SetJunctionPoint(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderPathHostAdapter.ViewToContractAdapter(junctionPoint));
        }

        public string RelativePathToFullPath(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath relativePath)
        {
            return this._contract.RelativePathToFullPath(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ViewToContractAdapter(relativePath));
        }

        public void CreateDummyFiles(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] paths)
        {
            this._contract.CreateDummyFiles(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ViewToContractAdapter(paths));
        }

        public void FixReferences(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath fileToFix, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath finalDestinationPath, string inventorProjectFileFullPath, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UpdatedReference[] updatedReferences)
        {
            this._contract.FixReferences(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ViewToContractAdapter(fileToFix), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ViewToContractAdapter(finalDestinationPath), inventorProjectFileFullPath, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.UpdatedReferenceArrayHostAdapter.ViewToContractAdapter(updatedReferences));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath GetMappedPath(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath sourceRelativePath, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath defaultRelativePath, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePathToRelativePath[] pathPrefixOverrides)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ContractToViewAdapter(this._contract.GetMappedPath(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ViewToContractAdapter(sourceRelativePath), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ViewToContractAdapter(defaultRelativePath), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathToRelativePathArrayHostAdapter.ViewToContractAdapter(pathPrefixOverrides)));
        }

        public void OverrideRootPathLength(int length)
        {
            this._contract.OverrideRootPathLength(length);
        }

        public bool DoDwgsRequireInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath[] dwgFiles)
        {
            return this._contract.DoDwgsRequireInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathArrayHostAdapter.ViewToContractAdapter(dwgFiles));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DataSourceInformation GetInformation()
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DataSourceInformationHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetInformation());
        }

        public void Initialize(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProviderInitializationInformation initializationInformation)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Initialize(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ProviderInitializationInformationHostAdapter.ViewToContractAdapter(initializationInformation));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] GetChildren(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item parentItem, bool containerOnly)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetChildren(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(parentItem), containerOnly));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertyResponse GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] items, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Identifier[] propertyDefinitionIds, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetPropertySettings settings)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetPropertyResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetPropertiesForItems(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ViewToContractAdapter(items), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierArrayHostAdapter.ViewToContractAdapter(propertyDefinitionIds), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetPropertySettingsHostAdapter.ViewToContractAdapter(settings)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemDataResponse GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, string data)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemDataResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetItemFromData(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), data));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Command[] GetCommands(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandContext context, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Command[] currentCommands)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandArrayHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetCommands(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandContextHostAdapter.ViewToContractAdapter(context), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandArrayHostAdapter.ViewToContractAdapter(currentCommands)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, string commandId, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandContext context)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandResultHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).ExecuteCommand(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), commandId, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandContextHostAdapter.ViewToContractAdapter(context)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath path)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetOrCreateFolder(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderRelativePathHostAdapter.ViewToContractAdapter(path)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] paths)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetItemsByPaths(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ViewToContractAdapter(paths)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Identifier[] itemIds)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierAndItemKeyValuePairArrayHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetItemsByPermanentIds(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IdentifierArrayHostAdapter.ViewToContractAdapter(itemIds)));
        }

        public string GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetProviderPermanentId(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public string GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetItemPermanentId(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(item));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DownloadResponse Download(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath filePath)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.DownloadResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Download(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(item), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ViewToContractAdapter(filePath)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadResponse Upload(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item container, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath filePath, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExistingItemInformation itemExistence, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem[] children, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem[] circularReferencesToUploadedItem, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] properties)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.UploadResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Upload(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(container), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ViewToContractAdapter(filePath), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExistingItemInformationHostAdapter.ViewToContractAdapter(itemExistence), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ReferencedItemArrayHostAdapter.ViewToContractAdapter(children), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ReferencedItemArrayHostAdapter.ViewToContractAdapter(circularReferencesToUploadedItem), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(properties)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult Delete(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] itemsToDelete)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandResultHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Delete(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ViewToContractAdapter(itemsToDelete)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult Move(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] itemsToMove, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item targetLocation)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandResultHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Move(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ViewToContractAdapter(itemsToMove), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(targetLocation)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult Rename(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item itemToRename, string newName)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.CommandResultHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Rename(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(itemToRename), newName));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.GetReferenceResponse GetReferences(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] items)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.GetReferenceResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetReferences(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ViewToContractAdapter(items)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, string method, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] parameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).ExecuteMethod(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), method, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(parameters)));
        }

        public byte[] GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, int maximumSize)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetThumbnail(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(item), maximumSize);
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.VersionInformation GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] versionIdentityProperties)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.VersionInformationHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetVersionInformation(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(item), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FilePathHostAdapter.ViewToContractAdapter(localFileName), versionIdentityCreateDate, versionIdentityLastModifiedDate, currentLastModifiedDate, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(versionIdentityProperties)));
        }

        public void SignOut(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).SignOut(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public void SignIn(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).SignIn(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public void SingleSignOnLoginStatusChanged(bool isLoggedIn)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).SingleSignOnLoginStatusChanged(isLoggedIn);
        }

        public void About(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).About(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public string GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath relativePathOfItem)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetInventorProjectFile(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ViewToContractAdapter(relativePathOfItem));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] path)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetOverridePathPrefixForRelatedData(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ViewToContractAdapter(path)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.AllowedFileOperationResults IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] sourceItems, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath targetFolder, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FileOperations allowedOperations)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.AllowedFileOperationResultsHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).IsFileOperationAllowed(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ViewToContractAdapter(sourceItems), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FolderRelativePathHostAdapter.ViewToContractAdapter(targetFolder), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.FileOperationsHostAdapter.ViewToContractAdapter(allowedOperations)));
        }

        public string GetPropertyDisplayNameFromSystemName(string systemName)
        {
            return ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetPropertyDisplayNameFromSystemName(systemName);
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item NewFolder(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item parentFolder, string desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath[] existingItemsWithPrefix)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).NewFolder(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(parentFolder), desiredPrefix, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathArrayHostAdapter.ViewToContractAdapter(existingItemsWithPrefix)));
        }

        public void Shutdown(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext)
        {
            ((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).Shutdown(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.TranslationResponse TranslateItem(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item, string translationType, string outputPath, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] customParameters)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.TranslationResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).TranslateItem(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(item), translationType, outputPath, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(customParameters)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.UploadSettingsHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetUploadSettings(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), fileSizesInNextLevel));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse LockFile(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).LockFile(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(item)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockResponse UnlockFile(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item item)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).UnlockFile(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemHostAdapter.ViewToContractAdapter(item)));
        }

        public Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockStatusResponse GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext executionContext, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] items)
        {
            return Melvitia.AddInFramework.DataSourceProviders.HostAdapters.LockStatusResponseHostAdapter.ContractToViewAdapter(((Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IDriveDataSourceContract)(this._contract)).GetLockStatus(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(executionContext), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ItemArrayHostAdapter.ViewToContractAdapter(items)));
        }

        internal Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract GetSourceContract()
        {
            return this._contract;
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IWorkspaceDataSourceHostAdapter
    {

        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IWorkspaceDataSource ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) == false) 
                        && contract.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IWorkspaceDataSourceViewToContractHostAdapter))))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IWorkspaceDataSourceViewToContractHostAdapter)(contract)).GetSourceView();
            }
            return new Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IWorkspaceDataSourceContractToViewHostAdapter(contract);
        }

        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.IWorkspaceDataSourceContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IWorkspaceDataSource view)
        {
            if ((view == null))
            {
                return null;
            }
            if (view.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IWorkspaceDataSourceContractToViewHostAdapter)))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IWorkspaceDataSourceContractToViewHostAdapter)(view)).GetSourceContract();
            }
            return new Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IWorkspaceDataSourceViewToContractHostAdapter(view);
        }
    }
}
