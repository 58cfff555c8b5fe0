using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExecutionContextAddInAdapter
    {
        public static ExecutionContext ContractToViewAdapter(Contracts.ExecutionContext contract)
        {
            return new ExecutionContext(contract.ParentWindowHandle, KeyValuePairArrayAddInAdapter.ContractToViewAdapter(contract.AdditionalInstructions), contract.TaskId, ExternalApplicationInfoAddInAdapter.ContractToViewAdapter(contract.ExternalApplicationInfo), contract.CommandId, contract.WorkflowId);
        }

        public static Contracts.ExecutionContext ViewToContractAdapter(ExecutionContext view)
        {
            return new Contracts.ExecutionContext(view.ParentWindowHandle, KeyValuePairArrayAddInAdapter.ViewToContractAdapter(view.AdditionalInstructions), view.TaskId, ExternalApplicationInfoAddInAdapter.ViewToContractAdapter(view.ExternalApplicationInfo), view.CommandId, view.WorkflowId);
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExecutionContextArrayAddInAdapter
    {
        public static ExecutionContext[] ContractToViewAdapter(Contracts.ExecutionContext[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new ExecutionContext[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = ExecutionContextAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.ExecutionContext[] ViewToContractAdapter(ExecutionContext[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.ExecutionContext[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = ExecutionContextAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
