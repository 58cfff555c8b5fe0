using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FolderPathAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath(contract.Value);
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderPath view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderPath(view.Value);
        }
    }
}
