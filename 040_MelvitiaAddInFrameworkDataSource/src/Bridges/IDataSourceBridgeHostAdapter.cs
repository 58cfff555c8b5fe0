using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.Logger;
using System;
using System.AddIn.Pipeline;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;

namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters.Bridges
{
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class IDataSourceBridgeHostAdapter
    {
        internal static IDataSourceBridge ContractToViewAdapter(Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge contract)
        {
            
            if (contract == null)
            {
                return null;
            }
            if(!RemotingServices.IsObjectOutOfAppDomain(contract))
            {
                if (contract.GetType().Equals(typeof(IDataSourceBridgeViewToContractHostAdapter)))
                    return ((IDataSourceBridgeViewToContractHostAdapter)contract).GetSourceView();
            }

            return new IDataSourceBridgeContractToViewHostAdapter(contract);
        }

        internal static Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DataSourceBridge.IDataSourceBridge ViewToContractAdapter(IDataSourceBridge view)
        {

            if (view == null)
            {
                return null;
            }
            if (view.GetType().Equals(typeof(IDataSourceBridgeContractToViewHostAdapter)))
                return ((IDataSourceBridgeContractToViewHostAdapter)view).GetSourceContract();

            return new IDataSourceBridgeViewToContractHostAdapter(view);
        }
    }
}
