/*
 * Converts arrays of translation responses between contract and host view form by passing each
 * element to TranslationResponseHostAdapter, which converts its status and local file path. Null
 * arrays come back as null. Any other array gives a new array of the same length, filled in index
 * order, and the input array is left unchanged.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region TranslationResponseArrayHostAdapter
    /// <summary>Adapters a host view to a TranslationResponseArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class TranslationResponseArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts TranslationResponseArray contract to TranslationResponseArray view.</summary>
        public static TranslationResponse[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse[] contract)
        {
            // Null is returned as null, which keeps it distinct from an empty array.
            if (contract == null)
            {
                return null;
            }

            TranslationResponse[] view = new TranslationResponse[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                // For a response at index 4, view[4] holds its converted status and path.
                view[i] = TranslationResponseHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts TranslationResponseArray view to TranslationResponseArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse[] ViewToContractAdapter(TranslationResponse[] view)
        {
            // The reverse direction has the same null rule.
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.TranslationResponse[view.Length];

            for (int i = 0; i < view.Length; ++i)
            {
                // Same index-for-index fill in the contract direction, so the order of responses
                // is kept both ways.
                contract[i] = TranslationResponseHostAdapter.ViewToContractAdapter(view[i]);
            }
            return contract;
        }
        #endregion
    }
    #endregion
}
