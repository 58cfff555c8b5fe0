using System.AddIn.Pipeline;
using System.Collections.Generic;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class KeyValuePairAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair(contract.Key, contract.Value);
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair(view.Key, view.Value);
        }
    }
}
