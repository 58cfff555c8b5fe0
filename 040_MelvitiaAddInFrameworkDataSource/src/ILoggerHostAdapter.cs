using System;
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ILoggerHostAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerViewToContractHostAdapter))))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerViewToContractHostAdapter)(contract)).GetSourceView();
            }
            return new Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerContractToViewHostAdapter(contract);
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger.ILogger ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger view)
        {
            if ((view == null))
            {
                return null;
            }
            if (view.GetType().Equals(typeof(Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerContractToViewHostAdapter)))
            {
                return ((Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerContractToViewHostAdapter)(view)).GetSourceContract();
            }
            return new Melvitia.AddInFramework.DataSourceProviders.HostAdapters.ILoggerViewToContractHostAdapter(view);
        }
    }
}
