/*
 * Converts whole arrays of property values between contract and host view form by handing each
 * element to PropertyValueHostAdapter. Both directions have the same shape: a null array gives
 * null, and any other array gives a new array of the same length. The new array is filled index
 * for index, so order and count are kept and the input array is not changed.
 */
using System.AddIn.Contract;
using Melvitia.AddInFramework.DataSourceProviders.HostViews;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
    #region PropertyValueArrayHostAdapter
    /// <summary>Adapters a host view to a PropertyValueArray contract.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public class PropertyValueArrayHostAdapter
    {
        #region ContractToViewAdapter
        /// <summary>Adapts PropertyValueArray contract to PropertyValueArray view.</summary>
        public static PropertyValue[] ContractToViewAdapter(Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue[] contract)
        {
            // Null stays null rather than becoming an empty array, so callers can still tell a
            // missing array from an empty one.
            if (contract == null)
            {
                return null;
            }

            PropertyValue[] view = new PropertyValue[contract.Length];

            // For a three-element input, three element conversions run and view[0] comes from
            // contract[0]. An empty input returns a new empty array after zero loop passes.
            for (int i = 0; i < contract.Length; ++i)
            {
                view[i] = PropertyValueHostAdapter.ContractToViewAdapter(contract[i]);
            }

            return view;
        }
        #endregion

        #region ViewToContractAdapter
        /// <summary>Adapts PropertyValueArray view to PropertyValueArray contract.</summary>
        public static Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue[] ViewToContractAdapter(PropertyValue[] view)
        {
            // The contract direction makes the same null check before anything is allocated.
            if (view == null)
            {
                return null;
            }

            Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue[] contract = new Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource.PropertyValue[view.Length];

            for (int i = 0; i < view.Length; ++i)
            {
                contract[i] = PropertyValueHostAdapter.ViewToContractAdapter(view[i]);
            }

            return contract;
        }
        #endregion
    }
    #endregion
}
