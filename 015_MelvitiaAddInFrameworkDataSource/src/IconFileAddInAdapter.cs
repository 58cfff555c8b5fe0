using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

using System;

using System.AddIn;
using System.AddIn.Pipeline;
using System.Linq;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IconFileAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IconFile ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IconFile(contract.FullPath, contract.Index);
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IconFile view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.IconFile(view.FullPath, view.Index);
        }
    }
}
