namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters.Bridges
{
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class IVelvaNixAddInAdapter
    {
        
        internal static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IVelvaNix ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.IVelvaNix contract)
        {
            if ((contract == null))
            {
                return null;
            }
            if (((System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(contract) != true) && contract.GetType().Equals(typeof(IVelvaNixViewToContractAddInAdapter))))
            {
                return ((IVelvaNixViewToContractAddInAdapter)(contract)).GetSourceView();
            }
            else
            {
                return new IVelvaNixContractToViewAddInAdapter(contract);
            }
        }
        
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.VelvaNix.IVelvaNix ViewToContractAdapter(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IVelvaNix view)
        {
            if ((view == null))
            {
                return null;
            }
            if (view.GetType().Equals(typeof(IVelvaNixContractToViewAddInAdapter)))
            {
                return ((IVelvaNixContractToViewAddInAdapter)(view)).GetSourceContract();
            }
            else
            {
                return new IVelvaNixViewToContractAddInAdapter(view);
            }
        }
    }
}
