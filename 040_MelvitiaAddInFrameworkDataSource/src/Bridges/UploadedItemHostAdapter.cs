namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1402:FileMayOnlyContainASingleClass", Justification="Generated code.")]
    public class UploadedItemHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem(ItemHostAdapter.ContractToViewAdapter(contract.SourceItem), ItemHostAdapter.ContractToViewAdapter(contract.DestinationItem), KeyValuePairArrayHostAdapter.ContractToViewAdapter(contract.Properties), FilePathHostAdapter.ContractToViewAdapter(contract.FilePath));
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem(ItemHostAdapter.ViewToContractAdapter(view.SourceItem), ItemHostAdapter.ViewToContractAdapter(view.DestinationItem), KeyValuePairArrayHostAdapter.ViewToContractAdapter(view.Properties), FilePathHostAdapter.ViewToContractAdapter(view.FilePath));
        }
    }
}
