namespace Melvitia.AddInFramework.DataSourceProviders.HostAdapters
{
using System.CodeDom.Compiler;
using System.AddIn.Pipeline;
using contractv2_System_AddIn = System.AddIn.Contract;
using hostview_AddInFramework_DataSourceProviders_HostViews_V1500 = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;


[GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
public class IdentifierHostAdapter
{
	public static hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier ContractToViewAdapter(contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common.Identifier contract)
	{
		return new hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier(contract.Id);
	}
	
	public static contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common.Identifier ViewToContractAdapter(hostview_AddInFramework_DataSourceProviders_HostViews_V1500.Identifier view)
	{
		return new contractv1_Framework_DataSource_Pipeline_DataSourceProviderContracts_Common.Identifier(view.Id);
	}
}
}
