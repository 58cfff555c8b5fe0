/*
 * Converts arrays of provider initialization information between contract and host view form, one
 * element at a time. Each element goes to ProviderInitializationInformationHostAdapter, which
 * converts that element's nested folder paths, services, mappings, settings and state values. The
 * two methods mirror each other: null in gives null out, and any other array gives a new array of
 * equal length in the same order.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ProviderInitializationInformationArrayHostAdapter
    /// <summary>Adapters a host view to a ProviderInitializationInformationArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ProviderInitializationInformationArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ProviderInitializationInformationArray contract to ProviderInitializationInformationArray view.</summary>
        public static ProviderInitializationInformation[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation[] contract)
        {
            // A null array returns at once, before any element adapter runs.
            if (contract == null)
            {
                return null;
            }

            // The result is a fresh array, so later writes to its slots do not touch the caller's
            // array.
            ProviderInitializationInformation[] view = new ProviderInitializationInformation[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                view[i] = ProviderInitializationInformationHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ProviderInitializationInformationArray view to ProviderInitializationInformationArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation[] ViewToContractAdapter(ProviderInitializationInformation[] view)
        {
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ProviderInitializationInformation[view.Length];

            // Each element goes through the full nested conversion of its fields, one element at a
            // time in index order.
            for (int i = 0; i < view.Length; ++i)
            {
                contract[i] = ProviderInitializationInformationHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
