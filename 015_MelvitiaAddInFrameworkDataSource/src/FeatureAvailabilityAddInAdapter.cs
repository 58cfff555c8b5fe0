using System.CodeDom.Compiler;
using Contracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;


namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters
{
    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FeatureAvailabilityAddInAdapter
    {
        internal static FeatureAvailability ContractToViewAdapter(Contracts.FeatureAvailability contract)
        {
            return (FeatureAvailability)contract;
        }

        internal static Contracts.FeatureAvailability ViewToContractAdapter(FeatureAvailability view)
        {
            return (Contracts.FeatureAvailability)view;
        }
    }

    [GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public class FeatureAvailabilityArrayAddInAdapter
    {
        public static FeatureAvailability[] ContractToViewAdapter(Contracts.FeatureAvailability[] contract)
        {
            if(contract == null)
            {
                return null;
            }
            var result = new FeatureAvailability[contract.Length];
            for(var i = 0; i < contract.Length; i++)
                result[i] = FeatureAvailabilityAddInAdapter.ContractToViewAdapter(contract[i]);
            return result;
        }
        public static Contracts.FeatureAvailability[] ViewToContractAdapter(FeatureAvailability[] view)
        {
            if(view == null)
            {
                return null;
            }
            var result = new Contracts.FeatureAvailability[view.Length];
            for(var i = 0; i < view.Length; i++)
                result[i] = FeatureAvailabilityAddInAdapter.ViewToContractAdapter(view[i]);
            return result;
        }
    }
}
