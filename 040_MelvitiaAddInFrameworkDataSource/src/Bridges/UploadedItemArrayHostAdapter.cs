namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1402:FileMayOnlyContainASingleClass", Justification="Generated code.")]
    public class UploadedItemArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem[] view = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem[contract.Length];
            for (int index = 0; (index < contract.Length); index = (index + 1))
            {
                view[index] = UploadedItemHostAdapter.ContractToViewAdapter(contract[index]);
            }
            return view;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[] contract = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.UploadedItem[view.Length];
            for (int index = 0; (index < view.Length); index = (index + 1))
            {
                contract[index] = UploadedItemHostAdapter.ViewToContractAdapter(view[index]);
            }
            return contract;
        }
    }
}
