using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class VelvaNixInformationArrayHostAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.VelvaNixInformation[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.VelvaNixInformation[] viewArray = new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.VelvaNixInformation[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewArray[i] = VelvaNixInformationHostAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewArray;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.VelvaNixInformation[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation[] contractArray = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.VelvaNixInformation[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractArray[i] = VelvaNixInformationHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contractArray;
        }
    }
}
