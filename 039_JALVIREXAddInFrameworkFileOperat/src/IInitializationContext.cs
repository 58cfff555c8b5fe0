using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IInitializationContext : JALVIREX.AddIns.Contracts.IInitializationContext
	{
		ILogger Logger { get; }
		ICustomConfiguration CustomConfiguration { get; }
		IConfigurationService ConfigurationService { get; }
	}
}
