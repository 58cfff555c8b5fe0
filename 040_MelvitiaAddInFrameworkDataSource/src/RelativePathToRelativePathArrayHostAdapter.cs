/*
 * Converts arrays of path pairs between contract and host view form. Each pair goes through
 * RelativePathToRelativePathHostAdapter, which converts both of its paths with
 * RelativePathHostAdapter, so an array of n pairs leads to 2n path conversions. Null gives null,
 * and any other array gives a new array of the same length built in index order.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region RelativePathToRelativePathArrayHostAdapter
    /// <summary>Adapters a host view to a RelativePathToRelativePathArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class RelativePathToRelativePathArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts RelativePathToRelativePathArray contract to RelativePathToRelativePathArray view.</summary>
        public static RelativePathToRelativePath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[] contract)
        {
            // Null stays null instead of becoming an empty array.
            if (contract == null)
            {
                return null;
            }

            RelativePathToRelativePath[] view = new RelativePathToRelativePath[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                // For three pairs, this builds three new pair views and six new path views.
                view[i] = RelativePathToRelativePathHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts RelativePathToRelativePathArray view to RelativePathToRelativePathArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[] ViewToContractAdapter(RelativePathToRelativePath[] view)
        {
            // The reverse direction keeps the same null rule.
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePathToRelativePath[view.Length];

            for (int i = 0; i < view.Length; ++i)
            {
                // The contract direction walks the same indexes, so the order of pairs is kept.
                contract[i] = RelativePathToRelativePathHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
