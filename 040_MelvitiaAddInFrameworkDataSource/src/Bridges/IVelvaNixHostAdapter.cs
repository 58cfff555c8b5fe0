using System;

using System;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IVelvaNixHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IVelvaNix ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.IVelvaNix contract)
        {
            if ((contract == null))
            {
                return null;
            }
            else
            {
                if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(IVelvaNixViewToContractHostAdapter))))
                {
                    return ((IVelvaNixViewToContractHostAdapter)(contract)).GetSourceView();
                }
                else
                {
                    return new IVelvaNixContractToViewHostAdapter(contract);
                }
            }
        }
        
        internal static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.IVelvaNix ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IVelvaNix view)
        {
            if ((view == null))
            {
                return null;
            }
            else
            {
                if (view.GetType().Equals(typeof(IVelvaNixContractToViewHostAdapter)))
                {
                    return ((IVelvaNixContractToViewHostAdapter)(view)).GetSourceContract();
                }
                else
                {
                    return new IVelvaNixViewToContractHostAdapter(view);
                }
            }
        }
    }
}
