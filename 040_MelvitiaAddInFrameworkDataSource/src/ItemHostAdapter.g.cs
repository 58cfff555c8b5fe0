namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ItemHostAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item(contract.Id, contract.Name, contract.ToolTip, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ContractToViewAdapter(contract.RelativePath), contract.LastModifiedTime, contract.CreateTime, contract.IsContainer, contract.IsAddressable, contract.IsDownloadable, contract.CanRename, contract.CanDelete, contract.CanMove, contract.CanCreate, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IconFileHostAdapter.ContractToViewAdapter(contract.IconFile), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(contract.State), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(contract.Properties));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ItemContract(view.Id, view.Name, view.ToolTip, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.RelativePathHostAdapter.ViewToContractAdapter(view.RelativePath), view.LastModifiedTime, view.CreateTime, view.IsContainer, view.IsAddressable, view.IsDownloadable, view.CanRename, view.CanDelete, view.CanMove, view.CanCreate, Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IconFileHostAdapter.ViewToContractAdapter(view.IconFile), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(view.State), Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(view.Properties));
        }
    }
}
