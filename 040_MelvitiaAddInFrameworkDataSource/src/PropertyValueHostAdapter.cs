/*
 * Converts a single property value between contract and host view form by copying its item id,
 * property definition id, value and display value, in that order, into a new object of the other
 * type.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region PropertyValueHostAdapter
    /// <summary>Adapts the host view to the contract of the PropertyValue</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class PropertyValueHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts PropertyValue contract to PropertyValue view.</summary>
        public static PropertyValue ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue contract)
        {
            // All four fields are passed through without conversion, so the contract and the view
            // must declare matching types for them. Nothing here checks or transforms the value
            // itself.
            return new PropertyValue(contract.ItemId, contract.PropertyDefinitionId, contract.Value, contract.DisplayValue);
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts PropertyValue view to PropertyValue contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue ViewToContractAdapter(PropertyValue view)
        {
            // Same four arguments in the same order as the opposite direction.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue(view.ItemId, view.PropertyDefinitionId, view.Value, view.DisplayValue);
        }
        #endregion
    }
    #endregion
}
