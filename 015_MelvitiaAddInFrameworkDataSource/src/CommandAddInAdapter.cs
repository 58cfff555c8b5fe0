namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class CommandAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command(id: contract.Id, displayName: contract.DisplayName, image: contract.Image, isBeginningOfGroup: contract.IsBeginningOfGroup, isEnabled: contract.IsEnabled, isChecked: contract.IsChecked, canBeReplayed: contract.CanBeReplayed, isDefaultCommand: contract.IsDefaultCommand, commandType: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandTypeAddInAdapter.ContractToViewAdapter(contract.CommandType), childCommands: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandArrayAddInAdapter.ContractToViewAdapter(contract.ChildCommands));
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Command view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Command(id: view.Id, displayName: view.DisplayName, image: view.Image, isBeginningOfGroup: view.IsBeginningOfGroup, isEnabled: view.IsEnabled, isChecked: view.IsChecked, canBeReplayed: view.CanBeReplayed, isDefaultCommand: view.IsDefaultCommand, commandType: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandTypeAddInAdapter.ViewToContractAdapter(view.CommandType), childCommands: Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.CommandArrayAddInAdapter.ViewToContractAdapter(view.ChildCommands));
        }
    }
}
