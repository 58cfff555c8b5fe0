using System.Resources;
using System.AddIn;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.CodeDom.Compiler;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
 
namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
	/// <summary>
	/// This class was automatically generated.
	/// </summary>
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public class KeyValuePairArrayHostAdapter
	{

		public static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] ContractToViewAdapter(global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] contract)
		{
			if (contract == null) {
				return null;
			}
			global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] view = new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[contract.Length];
			for (int i = 0; i < contract.Length; i++) {
				view[i] = KeyValuePairHostAdapter.ContractToViewAdapter(contract[i]);
			}
			return view;
		}
	
		public static global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] ViewToContractAdapter(global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.KeyValuePair[] view)
		{
			if (view == null) {
				return null;
			}
			global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[] contract = new global::Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common.KeyValuePair[view.Length];
			for (int i = 0; i < view.Length; i++) {
				contract[i] = KeyValuePairHostAdapter.ViewToContractAdapter(view[i]);
			}
			return contract;
		}
	}
}
