using System;
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IIconHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.Icon.IIconContract contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IIconViewToContractHostAdapter))))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IIconViewToContractHostAdapter)(contract)).GetSourceView();
            }
            return new Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IIconContractToViewHostAdapter(contract);
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.Icon.IIconContract ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon view)
        {
            if ((view == null))
            {
                return null;
            }
            if (view.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IIconContractToViewHostAdapter)))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IIconContractToViewHostAdapter)(view)).GetSourceContract();
            }
            return new Melvitia.AddInFramework.DataSourceProviders.HostAdapters.IIconViewToContractHostAdapter(view);
        }
    }
}
