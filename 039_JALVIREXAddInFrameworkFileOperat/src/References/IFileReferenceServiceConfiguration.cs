using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References
{
	/// <summary>
	/// Defines the interface to manage the configuration of the <see cref="IFileReferenceService"/>.
	/// </summary>
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IFileReferenceServiceConfiguration : JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration
	{
		StringsCfg FilteredExtensions{get;}
		EnabledStatusCfg Enabled{get;}
		BoolCfg CacheEnabled{get;}
		BoolCfg ThreadSafe{get;}
		StringsCfg SupportedExtensions{get;}
		StringsCfg UnsupportedExtensions{get;}
		IntegerCfg Priority{get;}
		ProviderProperty[] Properties();
	}
}
