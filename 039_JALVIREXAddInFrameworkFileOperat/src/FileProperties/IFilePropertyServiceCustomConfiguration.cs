using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IFilePropertyServiceCustomConfiguration : JALVIREX.AddIns.Contracts.IFilePropertyServiceCustomConfiguration
	{
		/// <summary>
		/// Defines file properties that can't or shouldn't be set.
		/// </summary>
		BlockPropertyCfg BlockPropertyConfiguration { get; set; }

		string ProviderCustomConfigurationFilePath { get; }
	}
}
