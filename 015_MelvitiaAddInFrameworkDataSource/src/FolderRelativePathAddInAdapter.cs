using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FolderRelativePathAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath(contract.Value);
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FolderRelativePath view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.FolderRelativePath(view.Value);
        }
    }
}
