/*
 * Converts one single sign-on environment value between contract and host view types with a direct
 * cast each way, rather than by building a new object from properties.
 */
using System.AddIn.Contract;
using System.CodeDom.Compiler;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region SingleSignOnEnvironmentHostAdapter
    /// <summary>Adapts the host view to the contract of the SingleSignOnEnvironment</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class SingleSignOnEnvironmentHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts SingleSignOnEnvironment contract to SingleSignOnEnvironment view.</summary>
        internal static SingleSignOnEnvironment ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment contract)
        {
            // Both methods are internal, so only code in this assembly can call them, such as the
            // provider initialization adapter and the array adapter.
            return (SingleSignOnEnvironment)contract;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts SingleSignOnEnvironment view to SingleSignOnEnvironment contract.</summary>
        internal static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment ViewToContractAdapter(SingleSignOnEnvironment view)
        {
            // Nothing is looked up or checked here; the result is exactly what the cast produces.
            return (Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.SingleSignOnEnvironment)view;
        }
        #endregion
    }
    #endregion
}
