namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;
using contractv2_System_AddIn = System.AddIn.Contract;
using hostview_AddInFramework_DataSourceProviders_HostViews_V1500 = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;


[GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
public class IdentifierArrayHostAdapter
{
	public static hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier[] ContractToViewAdapter(contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common.Identifier[] contract)
	{
		if ((contract == null))
		{
			return null;
		}
		hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier[] arrayToTransform = new hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier[contract.Length];
		for (int i = 0; (i < contract.Length); i = (i + 1))
		{
			arrayToTransform[i] = IdentifierHostAdapter.ContractToViewAdapter(contract[i]);
		}
		return arrayToTransform;
	}
	
	public static contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common.Identifier[] ViewToContractAdapter(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier[] view)
	{
		if ((view == null))
		{
			return null;
		}
		contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common.Identifier[] arrayToTransform = new contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common.Identifier[view.Length];
		for (int i = 0; (i < view.Length); i = (i + 1))
		{
			arrayToTransform[i] = IdentifierHostAdapter.ViewToContractAdapter(view[i]);
		}
		return arrayToTransform;
	}
}
}
