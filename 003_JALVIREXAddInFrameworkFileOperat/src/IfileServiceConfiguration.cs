using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews
{
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IFileServiceConfiguration
	{
		EnabledStatusCfg Enabled{get;}
		BoolCfg CacheEnabled{get;}
		BoolCfg ThreadSafe{get;}
		StringsCfg SupportedExtensions{get;}
		StringsCfg UnsupportedExtensions{get;}
		IntegerCfg Priority{get;}
		ProviderProperty[] Properties();
	}

}
