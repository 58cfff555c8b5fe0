namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;
using contractv2_System_AddIn = System.AddIn.Contract;
using hostview_AddInFramework_DataSourceProviders_HostViews_V1500 = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;


[GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
public class IdentifierAndItemKeyValuePairArrayHostAdapter
{
	public static hostview_AddInFramework_DataSourceProviders_HostViews_V1500.IdentifierAndItemKeyValuePair[] ContractToViewAdapter(contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource.IdentifierAndItemKeyValuePair[] contract)
	{
		if ((contract == null))
		{
			return null;
		}
		hostview_AddInFramework_DataSourceProviders_HostViews_V1500.IdentifierAndItemKeyValuePair[] arrayToTransform = new hostview_AddInFramework_DataSourceProviders_HostViews_V1500.IdentifierAndItemKeyValuePair[contract.Length];
		for (int i = 0; (i < contract.Length); i = (i + 1))
		{
			arrayToTransform[i] = IdentifierAndItemKeyValuePairHostAdapter.ContractToViewAdapter(contract[i]);
		}
		return arrayToTransform;
	}
	
	public static contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource.IdentifierAndItemKeyValuePair[] ViewToContractAdapter(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.IdentifierAndItemKeyValuePair[] view)
	{
		if ((view == null))
		{
			return null;
		}
		contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource.IdentifierAndItemKeyValuePair[] arrayToTransform = new contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_ProviderContracts_DriveDataSource.IdentifierAndItemKeyValuePair[view.Length];
		for (int i = 0; (i < view.Length); i = (i + 1))
		{
			arrayToTransform[i] = IdentifierAndItemKeyValuePairHostAdapter.ViewToContractAdapter(view[i]);
		}
		return arrayToTransform;
	}
}
}
