using System.AddIn.Pipeline;
using System.Collections.Generic;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class KeyValuePairArrayAddInAdapter
    {
        
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] toReturn = new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[contract.Length];
            for (int i = 0; (i < contract.Length); i = (i + 1))
            {
                toReturn[i] = KeyValuePairAddInAdapter.ContractToViewAdapter(contract[i]);
            }
            return toReturn;
        }
        
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair[] view)
        {
            if ((view == null))
            {
                return null;
            }
            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] toReturn = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[view.Length];
            for (int i = 0; (i < view.Length); i = (i + 1))
            {
                toReturn[i] = KeyValuePairAddInAdapter.ViewToContractAdapter(view[i]);
            }
            return toReturn;
        }
    }
}
