using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExecutionContextHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext(contract.ParentWindowHandle, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ContractToViewAdapter(contract.AdditionalInstructions), contract.TaskId, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExternalApplicationInfoHostAdapter.ContractToViewAdapter(contract.ExternalApplicationInfo), contract.CommandId, contract.WorkflowId);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExecutionContext(view.ParentWindowHandle, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.KeyValuePairArrayHostAdapter.ViewToContractAdapter(view.AdditionalInstructions), view.TaskId, global::Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ExternalApplicationInfoHostAdapter.ViewToContractAdapter(view.ExternalApplicationInfo), view.CommandId, view.WorkflowId);
        }
    }
}
