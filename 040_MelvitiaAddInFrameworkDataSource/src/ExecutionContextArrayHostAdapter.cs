using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExecutionContextArrayHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext[] contract)
        {
            if ((contract == null))
            {
                return null;
            }
            global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext[] arrayResult = new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext[contract.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < contract.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ContractToViewAdapter(contract[arrayElementIndex]);
            }
            return arrayResult;
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext[] view)
        {
            if ((view == null))
            {
                return null;
            }
            global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext[] arrayResult = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext[view.Length];
            for (int arrayElementIndex = 0; (arrayElementIndex < view.Length); arrayElementIndex = (arrayElementIndex + 1))
            {
                arrayResult[arrayElementIndex] = global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExecutionContextHostAdapter.ViewToContractAdapter(view[arrayElementIndex]);
            }
            return arrayResult;
        }
    }
}
