using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExternalMappingAddInAdapter
    {
        public static ExternalMapping ContractToViewAdapter(Contracts.ExternalMapping contract)
        {
            return new ExternalMapping(contract.SourcePath, contract.RelativePath);
        }

        public static Contracts.ExternalMapping ViewToContractAdapter(ExternalMapping view)
        {
            return new Contracts.ExternalMapping(view.SourcePath, view.RelativePath);
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExternalMappingArrayAddInAdapter
    {
        public static ExternalMapping[] ContractToViewAdapter(Contracts.ExternalMapping[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new ExternalMapping[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = ExternalMappingAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.ExternalMapping[] ViewToContractAdapter(ExternalMapping[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.ExternalMapping[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = ExternalMappingAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
