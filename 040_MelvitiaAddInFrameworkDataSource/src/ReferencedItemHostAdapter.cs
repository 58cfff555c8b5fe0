/*
 * Converts one referenced item between contract and host view form. The wrapped item is converted
 * by ItemHostAdapter, and the reference id and path-changed flag are copied as they are into the
 * new object.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region ReferencedItemHostAdapter
    /// <summary>Adapts the host view to the contract of the ReferencedItem</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class ReferencedItemHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts ReferencedItem contract to ReferencedItem view.</summary>
        public static ReferencedItem ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem contract)
        {
            // The item is converted before the constructor runs, so the new referenced item holds
            // the item in view form.
            return new ReferencedItem(ItemHostAdapter.ContractToViewAdapter(contract.Item), contract.ReferenceId, contract.HasPathChanged);
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts ReferencedItem view to ReferencedItem contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem ViewToContractAdapter(ReferencedItem view)
        {
            // Same order of arguments as the opposite direction: item, then reference id, then
            // flag.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.ReferencedItem(ItemHostAdapter.ViewToContractAdapter(view.Item), view.ReferenceId, view.HasPathChanged);
        }
        #endregion
    }
    #endregion
}
