/*
 * Converts arrays of references between contract and host view form by handing each element to
 * ReferenceHostAdapter. That adapter copies the parent item id, child item id, reference id and
 * path-changed flag. Null gives null, and any other array gives a new array of the same length
 * filled in index order.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ReferenceArrayHostAdapter
    /// <summary>Adapters a host view to a ReferenceArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ReferenceArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ReferenceArray contract to ReferenceArray view.</summary>
        public static Reference[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference[] contract)
        {
            // Null is passed back as null, so a caller can still tell no array from an empty one.
            if (contract == null)
            {
                return null;
            }

            Reference[] view = new Reference[contract.Length];

            for (int i = 0; i < contract.Length; ++i)
            {
                // For two references, two new view objects are built, and view[1] comes from
                // contract[1].
                view[i] = ReferenceHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ReferenceArray view to ReferenceArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference[] ViewToContractAdapter(Reference[] view)
        {
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference[view.Length];

            for (int i = 0; i < view.Length; ++i)
            {
                // The contract direction mirrors the loop above element by element.
                contract[i] = ReferenceHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
