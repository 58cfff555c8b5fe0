using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class HostInformationAddInAdapter
    {
        public static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.HostInformation ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation contract)
        {
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.HostInformation(contract.VersionNumber, contract.Ring, contract.Bitness, SingleSignOnEnvironmentAddInAdapter.ContractToViewAdapter(contract.SingleSignOnEnvironment));
        }

        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.HostInformation view)
        {
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.HostInformation(view.VersionNumber, view.Ring, view.Bitness, SingleSignOnEnvironmentAddInAdapter.ViewToContractAdapter(view.SingleSignOnEnvironment));
        }
    }
}
