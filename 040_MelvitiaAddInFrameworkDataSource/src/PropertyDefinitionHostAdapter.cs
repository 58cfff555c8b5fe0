/*
 * Converts a property definition between its contract form and its host view form, in both
 * directions, by reading each property of the source and passing it to the constructor of the
 * other type. The id, format string and visibility flag are handed over as they are. The value
 * data type, the display data type and the derived id array each go through their own adapter.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region PropertyDefinitionHostAdapter
    /// <summary>Adapts the host view to the contract of the PropertyDefinition</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class PropertyDefinitionHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts PropertyDefinition contract to PropertyDefinition view.</summary>
        public static PropertyDefinition ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract contract)
        {
            // Value data type and display data type both go through DataTypeHostAdapter, so their
            // position in this argument list is what keeps them apart. Keep that position matched
            // to the constructor.
            return new PropertyDefinition(contract.Id, contract.FormatString, DataTypeHostAdapter.ContractToViewAdapter(contract.ValueDataType), DataTypeHostAdapter.ContractToViewAdapter(contract.DisplayDataType), contract.IsVisible, DerivedPropertyIdArrayHostAdapter.ContractToViewAdapter(contract.DerivedPropertyIds));
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts PropertyDefinition view to PropertyDefinition contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract ViewToContractAdapter(PropertyDefinition view)
        {
            // Mirrors the method above field for field, so a field added to one direction needs
            // adding to the other.
            return new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory.PropertyDefinitionContract(view.Id, view.FormatString, DataTypeHostAdapter.ViewToContractAdapter(view.ValueDataType), DataTypeHostAdapter.ViewToContractAdapter(view.DisplayDataType), view.IsVisible, DerivedPropertyIdArrayHostAdapter.ViewToContractAdapter(view.DerivedPropertyIds));
        }
        #endregion
    }
    #endregion
}
