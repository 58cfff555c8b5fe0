using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Contract = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ExternalMappingHostAdapter
    {
        public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalMapping ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExternalMapping contract)
        {
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalMapping(contract.SourcePath, contract.RelativePath);
        }
        
        public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExternalMapping ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExternalMapping view)
        {
            return new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.ExternalMapping(view.SourcePath, view.RelativePath);
        }
    }
}
