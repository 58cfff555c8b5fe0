/*
 * Converts one reference between contract and host view form by passing its parent item id, child
 * item id, reference id and path-changed flag to the constructor of the other type.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ReferenceHostAdapter
    /// <summary>Adapts the host view to the contract of the Reference</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ReferenceHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts Reference contract to Reference view.</summary>
        public static Reference ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference contract)
        {
            // The four values are handed over unchanged and in constructor order, with parent
            // before child in both directions.
            return new Reference(contract.ParentItemId, contract.ChildItemId, contract.ReferenceId, contract.HasPathChanged);
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts Reference view to Reference contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference ViewToContractAdapter(Reference view)
        {
            // Mirrors the line above, so any new field needs adding in both places.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.Reference(view.ParentItemId, view.ChildItemId, view.ReferenceId, view.HasPathChanged);
        }
        #endregion
    }
    #endregion
}
