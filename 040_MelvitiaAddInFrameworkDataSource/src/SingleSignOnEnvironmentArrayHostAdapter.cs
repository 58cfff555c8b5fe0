/*
 * Converts arrays of single sign-on environment values between contract and host view form. Each
 * element is converted by the direct cast in SingleSignOnEnvironmentHostAdapter. This class adds
 * the null check and, in both directions, builds a new array of the same length filled in index
 * order.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region SingleSignOnEnvironmentArrayHostAdapter
    /// <summary>Adapters a host view to a SingleSignOnEnvironmentArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class SingleSignOnEnvironmentArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts SingleSignOnEnvironmentArray contract to SingleSignOnEnvironmentArray view.</summary>
        public static SingleSignOnEnvironment[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment[] contract)
        {
            // A null array returns null, and an empty one returns a new empty array.
            if (contract == null)
            {
                return null;
            }

            SingleSignOnEnvironment[] view = new SingleSignOnEnvironment[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                // The element adapter is internal, so this public method lets code outside the
                // assembly convert these values, though only as arrays.
                view[i] = SingleSignOnEnvironmentHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts SingleSignOnEnvironmentArray view to SingleSignOnEnvironmentArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment[] ViewToContractAdapter(SingleSignOnEnvironment[] view)
        {
            // The contract direction checks for null in the same way.
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment[view.Length];

            for (int i = 0; i < view.Length; ++i)
            {
                // Index i of the contract array always comes from index i of the view array.
                contract[i] = SingleSignOnEnvironmentHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
