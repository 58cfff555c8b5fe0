using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

using System;

using System.AddIn;
using System.AddIn.Pipeline;

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class ICoreServicesAddInAdapter
    {
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ICoreServices ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices contract)
        {
            if (contract == null) { return null; }
            if ((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract)) == false)
            {
                if (contract.GetType().Equals(typeof(ICoreServicesViewToContractAddInAdapter)))
                {
                    return ((ICoreServicesViewToContractAddInAdapter)contract).GetSourceView();
                }
            }
            return new ICoreServicesContractToViewAddInAdapter(contract);
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.CoreServices.ICoreServices ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ICoreServices view)
        {
            if (view == null) { return null; }
            if (view.GetType().Equals(typeof(ICoreServicesContractToViewAddInAdapter)))
            {
                return ((ICoreServicesContractToViewAddInAdapter)view).GetSourceContract();
            }
            return new ICoreServicesViewToContractAddInAdapter(view);
        }
    }
}
