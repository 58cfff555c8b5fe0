using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;

using System;

using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class GetReferenceErrorAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceError ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceError(contract.ProviderName, contract.FileName, contract.Exception);
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.GetReferenceError view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.GetReferenceError(view.ProviderName, view.FileName, view.Exception);
        }
    }
}
