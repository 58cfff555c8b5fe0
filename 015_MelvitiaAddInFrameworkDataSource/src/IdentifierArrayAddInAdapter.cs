namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.Security;
    using System.CodeDom.Compiler;
    using System.AddIn.Pipeline;
    using System.AddIn.Contract;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
    using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IdentifierArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] viewList = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                viewList[i] = IdentifierAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return viewList;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[] contractList = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                contractList[i] = IdentifierAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return contractList;
        }
    }
}
