/*
 * Converts arrays of relative paths between contract and host view form, rebuilding each element
 * from its single Value through RelativePathHostAdapter. Null arrays come back as null, and any
 * other array yields a new one of equal length in the same order.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region RelativePathArrayHostAdapter
    /// <summary>Adapters a host view to a RelativePathArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class RelativePathArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts RelativePathArray contract to RelativePathArray view.</summary>
        public static RelativePath[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] contract)
        {
            // Keeping null as null lets a caller tell a missing list of paths from an empty one.
            if (contract == null)
            {
                return null;
            }

            RelativePath[] view = new RelativePath[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                // With paths at indexes 0 and 1, view[0] and view[1] are new view objects built
                // from contract[0] and contract[1].
                view[i] = RelativePathHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts RelativePathArray view to RelativePathArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] ViewToContractAdapter(RelativePath[] view)
        {
            // The contract direction applies the same null rule before allocating.
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.RelativePath[view.Length];

            for (int i = 0; i < view.Length; ++i)
            {
                // Same index-for-index mapping in the contract direction.
                contract[i] = RelativePathHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
