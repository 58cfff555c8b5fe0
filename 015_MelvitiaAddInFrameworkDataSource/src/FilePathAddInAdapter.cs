using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FilePathAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath(contract.Value);
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FilePath view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FilePath(view.Value);
        }
    }
}
