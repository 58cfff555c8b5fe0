using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews
{
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface ICustomConfiguration : JALVIREX.AddIns.Contracts.ICustomConfiguration
	{
		string ProviderCustomConfigurationFilePath { get; }
	}

}
