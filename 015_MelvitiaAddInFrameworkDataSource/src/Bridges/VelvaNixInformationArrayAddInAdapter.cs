namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class VelvaNixInformationArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.VelvaNixInformation[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.VelvaNixInformation[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.VelvaNixInformation[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = VelvaNixInformationAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.VelvaNixInformation[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation[] contractArray = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = VelvaNixInformationAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
