/*
 * Converts arrays of referenced items between contract and host view form. Each element goes
 * through ReferencedItemHostAdapter, which converts the nested item with ItemHostAdapter and
 * copies the reference id and path-changed flag. Both directions return null for a null array, and
 * otherwise a new array of the same length in the same order.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ReferencedItemArrayHostAdapter
    /// <summary>Adapters a host view to a ReferencedItemArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ReferencedItemArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ReferencedItemArray contract to ReferencedItemArray view.</summary>
        public static ReferencedItem[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] contract)
        {
            // Null in gives null out, and an empty array gives a new empty array.
            if (contract == null)
            {
                return null;
            }

            ReferencedItem[] view = new ReferencedItem[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                // Every element costs one nested item conversion, done one index at a time from 0
                // up to Length minus 1.
                view[i] = ReferencedItemHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ReferencedItemArray view to ReferencedItemArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] ViewToContractAdapter(ReferencedItem[] view)
        {
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem[view.Length];

            for (int i = 0; i < view.Length; ++i)
            {
                // Fills the contract array in the same index order as the view array.
                contract[i] = ReferencedItemHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
