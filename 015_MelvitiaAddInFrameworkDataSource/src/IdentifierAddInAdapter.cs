namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    using System.Security;
    using System.CodeDom.Compiler;
    using System.AddIn.Pipeline;
    using System.AddIn.Contract;
    using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
    using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IdentifierAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier(contract.Id);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Identifier view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.Identifier(view.Id);
        }
    }
}
