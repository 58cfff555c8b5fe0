/*
 * Converts one translation response between contract and host view form. Its status is converted
 * with TranslationStatusHostAdapter and its local path with FilePathHostAdapter, and both are then
 * passed to the constructor of the other type.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region TranslationResponseHostAdapter
    /// <summary>Adapts the host view to the contract of the TranslationResponse</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class TranslationResponseHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts TranslationResponse contract to TranslationResponse view.</summary>
        public static TranslationResponse ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse contract)
        {
            // Both fields need adapters, so no value here crosses without conversion. Status comes
            // first and path second in both directions.
            return new TranslationResponse(TranslationStatusHostAdapter.ContractToViewAdapter(contract.Status), FilePathHostAdapter.ContractToViewAdapter(contract.LocalPath));
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts TranslationResponse view to TranslationResponse contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse ViewToContractAdapter(TranslationResponse view)
        {
            // A change to either nested adapter changes what this method returns.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse(TranslationStatusHostAdapter.ViewToContractAdapter(view.Status), FilePathHostAdapter.ViewToContractAdapter(view.LocalPath));
        }
        #endregion
    }
    #endregion
}
